/*
 * Static helpers that stand in for standard container internals and native object release
 * routines, all working through raw pointers. Three node-backed containers each get node sizing,
 * freeing, link lookup and iterator support. Their node sizes are 48, 64 and 184 bytes. An
 * iterator is a single 64-bit address kept in the first word of its struct, and two iterators are
 * equal when those words match. Link accessors read a head pointer from a container's first word
 * and add 0, 8 or 16. The release wrappers run a type's release overload, then free its fixed-size
 * block when bit 0 of the flags is set. The class keeps no state of its own; every change lands in
 * the memory the caller passes in.
 */
using System;
using System.Runtime.InteropServices;
using Fenlato;
using Fenlato.DSO;
using Fenlato.DSO.Filters;
using Fenlato.DSO.Measurements;
using Fenlato.DSO.SystemFramework;

internal partial class Module1
{
	/// <summary>
	/// Stores the node address as the iterator's only word; the list argument is not read. The
	/// method returns b so it can be used inside a larger expression.
	/// </summary>
	internal static unsafe std.ListIteratorBase* InitializeIterator(std.ListIteratorBase* b, std.TreeNodeLink* _Pnode, std.TreeHeadLink* _Plist)
	{
		*(long*)b = (long)_Pnode;
		return b;
	}

	/// <summary>
	/// The allocator sits at offset 0 of the wrapper, so the same address is reinterpreted rather
	/// than offset.
	/// </summary>
	internal static unsafe std.TreeNodeAllocator* GetNodeAllocator(std.TreeHeadWrapper* b)
	{
		return (std.TreeNodeAllocator*)b;
	}

	internal static unsafe std.MapIterator* GetMapIterator(std.TreeHeadWrapper* b)
	{
		return (std.MapIterator*)b;
	}

	/// <summary>
	/// Frees a single node through the 48-byte DeallocateNodes overload below.
	/// </summary>
	internal static unsafe void FreeTreeNode(std.TreeHeadWrapper* b, std.TreeNodeLink* _Pnode)
	{
		DeallocateNodes((std.TreeNodeAllocator*)b, _Pnode);
	}

	internal static unsafe void InitializeTreeHead(std.TreeHeadWrapper* b, std.TreeNodeAllocator* _Al)
	{
	}

	internal static unsafe std.MapIterator* SelectIterator(std.TreeLinkProxy* b, std.MapIterator* e)
	{
		return e;
	}

	internal static unsafe std.MapIterator* GetMapIterator(std.TreeSentinelWrapper* b)
	{
		return (std.MapIterator*)b;
	}

	internal static unsafe std.TreeNodeAllocator* GetNodeAllocator(std.TreeSentinelProxy* b)
	{
		return (std.TreeNodeAllocator*)b;
	}

	/// <summary>
	/// Dereferences b to get the head node's address, then adds 16 to reach its right-link slot.
	/// For example, if b holds 0x1000 the result is 0x1010. The returned slot lies in the head
	/// node, not in b itself.
	/// </summary>
	internal static unsafe std.TreeNodeLink** GetRightLink(std.TreeHeadLink* b)
	{
		return (std.TreeNodeLink**)(*(long*)b + 16);
	}

	/// <summary>
	/// The parent-link slot sits at offset 8 of the head node, between the left link at 0 and the
	/// right link at 16.
	/// </summary>
	internal static unsafe std.TreeNodeLink** GetParentLink(std.TreeHeadLink* b)
	{
		return (std.TreeNodeLink**)(*(long*)b + 8);
	}

	internal static unsafe std.MapIterator* GetConstMapIterator(std.TreeHeadWrapper* b)
	{
		return (std.MapIterator*)b;
	}

	internal static unsafe void SwapTreeHeads(std.TreeHeadWrapper* b, std.TreeHeadWrapper* _Right)
	{
	}

	internal static unsafe void OrphanTreeIterators(std.TreeHeadWrapper* b)
	{
	}

	internal static unsafe void FreeTreeHeadProxy(std.TreeHeadWrapper* b)
	{
	}

	/// <summary>
	/// Overwrites the first word of b with the new head from BuyTreeHead, and does not free any
	/// address already stored there.
	/// </summary>
	internal static unsafe void AllocateTreeHead(std.TreeHeadWrapper* b)
	{
		*(long*)b = (long)BuyTreeHead(b);
	}

	internal static unsafe std.MapIterator* GetConstMapIterator(std.TreeSentinelWrapper* b)
	{
		return (std.MapIterator*)b;
	}

	internal static unsafe std.TreeNodeLink* AllocateNodes(std.TreeNodeAllocator* b, ulong _Count)
	{
		ulong e = _Count * 48;
		// 384307168202282325 is ulong.MaxValue divided by 48, rounded down, so any larger count
		// would wrap the product. The size is saturated to ulong.MaxValue instead of being allowed
		// to become a small wrapped value.
		if (384307168202282325uL < _Count)
		{
			e = ulong.MaxValue;
		}
		void* p;
		// Requests of 4096 bytes or more, including the saturated size, take the aligned
		// large-block path.
		if (e >= 4096)
		{
			p = AllocateAligned(e);
		}
		else if (e != 0L)
		{
			p = @new(e);
		}
		else
		{
			// A zero count allocates nothing and returns null.
			p = null;
		}
		return (std.TreeNodeLink*)p;
	}

	/// <summary>
	/// Both ints are widened to double, so a negative exponent gives a fraction: Power(2, -1) is
	/// 0.5, and Power(0, -1) is positive infinity.
	/// </summary>
	internal static double Power(int _Left, int _Right)
	{
		return Math.Pow(_Left, _Right);
	}

	internal static unsafe std.TreeHeadLink* AddressOf(std.TreeHeadLink* _Val)
	{
		return _Val;
	}

	internal static unsafe std.TreeLinkPair* Forward(std.TreeLinkPair* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.TreeValueProxy* AddressOf(std.TreeValueProxy* _Val)
	{
		return _Val;
	}

	internal static unsafe std.TreeLinkProxy* AddressOf(std.TreeLinkProxy* _Val)
	{
		return _Val;
	}

	internal static unsafe std.TreeLinkProxy* Forward(std.TreeLinkProxy* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.TreeNodeAllocator* Forward(std.TreeNodeAllocator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Always passes 48 bytes, the size AllocateNodes computes for a count of one.
	/// </summary>
	internal static unsafe void DeallocateNodes(std.TreeNodeAllocator* _Al, std.TreeNodeLink* _Ptr)
	{
		delete(_Ptr, 48L);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CompareAllocators(std.TreeNodeAllocator* left, std.TreeNodeAllocator* right)
	{
		return false;
	}

	internal static unsafe void PropagateAllocator(std.TreeNodeAllocator* _Left, std.TreeNodeAllocator* _Right)
	{
	}

	/// <summary>
	/// Exchanges the two stored 64-bit pointers through a temporary. If both arguments point to the
	/// same slot, the value is left unchanged.
	/// </summary>
	internal static unsafe void SwapNodePointers(std.TreeNodeLink** _Left, std.TreeNodeLink** _Right)
	{
		std.TreeNodeLink* b = (std.TreeNodeLink*)(*(long*)_Left);
		*(long*)_Left = (long)(*(long*)_Right);
		*(long*)_Right = (long)b;
	}

	internal static unsafe std.TreeNodeLink** AddressOf(std.TreeNodeLink** _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copies the pointer value from b into the slot at _Ptr; the allocator argument is not read.
	/// </summary>
	internal static unsafe void ConstructValue(std.TreeNodeAllocator* allocator, std.TreeNodeLink** _Ptr, std.TreeNodeLink** b)
	{
		*(long*)_Ptr = *(long*)b;
	}

	internal static unsafe void DestroyValue(std.TreeNodeAllocator* allocator, std.TreeValueProxy* _Ptr)
	{
	}

	/// <summary>
	/// Same exchange as SwapNodePointers, written as a separate overload.
	/// </summary>
	internal static unsafe void ExchangeNodePointers(std.TreeNodeLink** _Left, std.TreeNodeLink** _Right)
	{
		std.TreeNodeLink* b = (std.TreeNodeLink*)(*(long*)_Left);
		*(long*)_Left = (long)(*(long*)_Right);
		*(long*)_Right = (long)b;
	}

	internal static unsafe std.FiltersAllocator* Forward(std.FiltersAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.TreeNodeAllocator* Move(std.TreeNodeAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyValue(std.TreeNodeAllocator* allocator, std.TreeNodeLink** _Ptr)
	{
	}

	internal static unsafe void PropagateAllocator(std.TreeNodeAllocator* _Left, std.TreeNodeAllocator* _Right, std.CopyPolicy policy)
	{
	}

	internal static unsafe std._Zero_then_variadic_args_t* Forward(std._Zero_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.TreeNodeLink** Forward(std.TreeNodeLink** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.TreeNodeAllocator* SelectNodeAllocator(std.TreeNodeAllocator* b)
	{
		return b;
	}

	internal static unsafe std.TreeNodeLink** Move(std.TreeNodeLink** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Runs the one-argument ReleaseBesselThomson first, then frees the 32-byte object only when
	/// bit 0 of flags is set; other bits are ignored. The pointer is returned in both cases, so
	/// after a freeing call the caller must not read through it.
	/// </summary>
	internal static unsafe void* ReleaseBesselThomson(BesselThomson* b, uint flags)
	{
		ReleaseBesselThomson(b);
		if ((flags & 1) != 0)
		{
			delete(b, 32L);
		}
		return b;
	}

	/// <summary>
	/// Same release-then-free pattern, freeing 72 bytes when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseCtleFilter(CTLEFilter* b, uint flags)
	{
		ReleaseCtleFilter(b);
		if ((flags & 1) != 0)
		{
			delete(b, 72L);
		}
		return b;
	}

	/// <summary>
	/// Same pattern, freeing 32 bytes when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseDfeFilter(DFEFilter* b, uint flags)
	{
		ReleaseDfeFilter(b);
		if ((flags & 1) != 0)
		{
			delete(b, 32L);
		}
		return b;
	}

	/// <summary>
	/// Same pattern, freeing 72 bytes when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseSircFilter(SircFilter* b, uint flags)
	{
		ReleaseSircFilter(b);
		if ((flags & 1) != 0)
		{
			delete(b, 72L);
		}
		return b;
	}

	/// <summary>
	/// Same pattern, freeing 40 bytes when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseDeEmbeddingFilter(DeEmbeddingFilter* b, uint flags)
	{
		ReleaseDeEmbeddingFilter(b);
		if ((flags & 1) != 0)
		{
			delete(b, 40L);
		}
		return b;
	}

	/// <summary>
	/// Same pattern, freeing 32 bytes when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseMovingAverageFilter(MovingAverageSmoothingFilter* b, uint flags)
	{
		ReleaseMovingAverageFilter(b);
		if ((flags & 1) != 0)
		{
			delete(b, 32L);
		}
		return b;
	}

	/// <summary>
	/// Same pattern, freeing 32 bytes when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseFfeFilter(FFEFilter* b, uint flags)
	{
		ReleaseFfeFilter(b);
		if ((flags & 1) != 0)
		{
			delete(b, 32L);
		}
		return b;
	}

	/// <summary>
	/// Reinterprets both holders as NodeList, which relies on the list sitting at offset 0. It then
	/// reuses NodeList's Assign, including its self-assignment check.
	/// </summary>
	internal static unsafe std.NodeListHolder* Assign(std.NodeListHolder* b, std.NodeListHolder* _Right)
	{
		Assign((std.NodeList*)b, (std.NodeList*)_Right);
		return b;
	}

	/// <summary>
	/// The first word of the block is taken as the address of the first double.
	/// </summary>
	internal static unsafe double* GetData(std.ContextBlock* b)
	{
		return (double*)(*(long*)b);
	}

	/// <summary>
	/// The pointer block records only the address of the context block it belongs to.
	/// </summary>
	internal static unsafe std.Detail.PointerBlock* InitializePointerBlock(std.Detail.PointerBlock* b, std.ContextBlock* _This)
	{
		*(long*)b = (long)_This;
		return b;
	}

	/// <summary>
	/// Passes the value's address on to EmplaceBack, which performs the insertion.
	/// </summary>
	internal static unsafe void PushBack(std.ContextBlock* b, double* _Val)
	{
		EmplaceBack(b, _Val);
	}

	internal static unsafe std.NodeAllocator* CopyAllocator(std.NodeAllocator* b, std.NodeAllocator* _Al)
	{
		return b;
	}

	internal static unsafe std.NodeAllocator* GetNodeAllocator(std.NodeListStorage* b)
	{
		return (std.NodeAllocator*)b;
	}

	/// <summary>
	/// Reads the head address from the first word and frees it as one 64-byte node. The first word
	/// still holds the old address afterwards, so it must be reset before any further use.
	/// </summary>
	internal static unsafe void FreeListHead(std.NodeListStorage* b)
	{
		DeallocateNodes((std.NodeAllocator*)b, (std.ListNode*)(*(long*)b));
	}

	/// <summary>
	/// The order is clear, then copy. Comparing addresses first matters because ClearNodeList would
	/// otherwise empty _Right before CopyNodeList reads from it when both point to the same list.
	/// </summary>
	internal static unsafe std.NodeList* Assign(std.NodeList* b, std.NodeList* _Right)
	{
		if (b != _Right)
		{
			ClearNodeList(b);
			// A default copy tag only selects the CopyNodeList overload; it carries no data.
			std.NodeList._Copy_tag e = default(std.NodeList._Copy_tag);
			CopyNodeList(b, _Right, e);
		}
		return b;
	}

	internal static unsafe void OrphanRange(std.ContextBlock* b, double* first, double* last)
	{
	}

	internal static unsafe std.NodeListPair* GetListPair(std.NodeListCore* b)
	{
		return (std.NodeListPair*)b;
	}

	internal static unsafe std.NodeAllocator* GetNodeAllocator(std.NodeListPair* b)
	{
		return (std.NodeAllocator*)b;
	}

	internal static unsafe std.NodeListValue* GetListValue(std.NodeListStorage* b)
	{
		return (std.NodeListValue*)b;
	}

	internal static unsafe std.MapIterator* GetMapIterator(std.NodeListStorage* b)
	{
		return (std.MapIterator*)b;
	}

	internal static unsafe std.MapIterator* GetConstMapIterator(std.NodeListStorage* b)
	{
		return (std.MapIterator*)b;
	}

	internal static unsafe void FreeListNode(std.NodeListStorage* b, std.ListNode* _Pnode)
	{
		DeallocateNodes((std.NodeAllocator*)b, _Pnode);
	}

	internal static unsafe void InitializeListStorage(std.NodeListStorage* b, std.NodeAllocator* _Al)
	{
	}

	/// <summary>
	/// The begin iterator is a copy of the list's first word, so it holds the same node address the
	/// list stores there.
	/// </summary>
	internal static unsafe std.NodeListIterator* GetBeginIterator(std.NodeList* b, std.NodeListIterator* e)
	{
		*(long*)e = *(long*)b;
		return e;
	}

	internal static unsafe std.NodeListPair* GetConstListPair(std.NodeListCore* b)
	{
		return (std.NodeListPair*)b;
	}

	internal static unsafe std.MapIterator* GetMapIterator(std.NodeListCore* b)
	{
		return (std.MapIterator*)b;
	}

	internal static unsafe std.MapIterator* GetConstMapIterator(std.NodeListCore* b)
	{
		return (std.MapIterator*)b;
	}

	internal static unsafe std.NodeListValue* GetListValue(std.NodeListPair* b)
	{
		return (std.NodeListValue*)b;
	}

	/// <summary>
	/// Compares the raw node addresses held by the two iterators, never the values the nodes
	/// contain.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(std.NodeIterator* b, std.NodeIterator* _Right)
	{
		return *(long*)b == *(long*)_Right == false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(std.NodeIterator* b, std.NodeIterator* _Right)
	{
		return *(long*)b == *(long*)_Right;
	}

	internal static unsafe std.NodeListIterator* InitializeIterator(std.NodeListIterator* b, std.ListNode* _Pnode, std.NodeListValue* _Plist)
	{
		*(long*)b = (long)_Pnode;
		return b;
	}

	/// <summary>
	/// Same layout as the tree head: the right link is at offset 16 of the node the list points to.
	/// </summary>
	internal static unsafe std.ListNode** GetRightLink(std.NodeListValue* b)
	{
		return (std.ListNode**)(*(long*)b + 16);
	}

	/// <summary>
	/// The left link is at offset 0, so the head node's address itself is returned as the slot
	/// address.
	/// </summary>
	internal static unsafe std.ListNode** GetLeftLink(std.NodeListValue* b)
	{
		return (std.ListNode**)(*(long*)b);
	}

	internal static unsafe std.ListNode** GetParentLink(std.NodeListValue* b)
	{
		return (std.ListNode**)(*(long*)b + 8);
	}

	internal static unsafe std.NodeAllocator* GetConstNodeAllocator(std.NodeListStorage* b)
	{
		return (std.NodeAllocator*)b;
	}

	internal static unsafe void OrphanListIterators(std.NodeListStorage* b)
	{
	}

	internal static unsafe void FreeListHeadProxy(std.NodeListStorage* b)
	{
	}

	/// <summary>
	/// Replaces the first word with a fresh head from BuyListHead without freeing the previous one.
	/// </summary>
	internal static unsafe void AllocateListHead(std.NodeListStorage* b)
	{
		*(long*)b = (long)BuyListHead(b);
	}

	internal static unsafe std.NodeAllocator* GetConstNodeAllocator(std.NodeListPair* b)
	{
		return (std.NodeAllocator*)b;
	}

	internal static unsafe std.NodeIterator* ConstructIterator(std.NodeIterator* b)
	{
		ConstructIteratorBase((std.NodeIteratorBase*)b);
		return b;
	}

	internal static unsafe std.NodeIterator* InitializeIterator(std.NodeIterator* b, std.ListNode* _Pnode, std.NodeListValue* _Plist)
	{
		*(long*)b = (long)_Pnode;
		return b;
	}

	internal static unsafe std.ListNode* AllocateNodes(std.NodeAllocator* b, ulong _Count)
	{
		ulong e = _Count * 64;
		if (288230376151711743uL < _Count)
		{
			e = ulong.MaxValue;
		}
		void* p;
		if (e >= 4096)
		{
			p = AllocateAligned(e);
		}
		else if (e != 0L)
		{
			p = @new(e);
		}
		else
		{
			p = null;
		}
		return (std.ListNode*)p;
	}

	internal static unsafe std.NodeIteratorBase* InitializeIterator(std.NodeIteratorBase* b, std.ListNode* _Pnode, std.NodeListValue* _Plist)
	{
		*(long*)b = (long)_Pnode;
		return b;
	}

	internal static unsafe double* Forward(double* _Arg)
	{
		return _Arg;
	}

	internal static unsafe double* Move(double* _Arg)
	{
		return _Arg;
	}

	internal static unsafe double* Unfancy(double* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void ConstructValue(std.DoubleAllocator* allocator, double* _Ptr, double* b)
	{
		*_Ptr = *b;
	}

	internal static unsafe std.NodeList* AddressOf(std.NodeList* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Frees one 64-byte node, matching the size AllocateNodes uses for a count of one.
	/// </summary>
	internal static unsafe void DeallocateNodes(std.NodeAllocator* _Al, std.ListNode* _Ptr)
	{
		delete(_Ptr, 64L);
	}

	internal static unsafe void PropagateAllocator(std.NodeAllocator* _Left, std.NodeAllocator* _Right)
	{
	}

	internal static unsafe std.NodeListValue* AddressOf(std.NodeListValue* _Val)
	{
		return _Val;
	}

	internal static unsafe std.ListNode** AddressOf(std.ListNode** _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copies the node pointer from b into _Ptr; the allocator argument is not read.
	/// </summary>
	internal static unsafe void ConstructValue(std.NodeAllocator* allocator, std.ListNode** _Ptr, std.ListNode** b)
	{
		*(long*)_Ptr = *(long*)b;
	}

	internal static unsafe std.NodeValue* AddressOf(std.NodeValue* _Val)
	{
		return _Val;
	}

	internal static unsafe std.NodeListValue* GetConstListValue(std.NodeListStorage* b)
	{
		return (std.NodeListValue*)b;
	}

	internal static unsafe std.MapIterator* SelectIterator(std.NodeList* b, std.MapIterator* e)
	{
		return e;
	}

	/// <summary>
	/// The context block is reinterpreted as its allocator for UninitializedCopy. The returned end
	/// pointer is dropped here; CopyRangeToEnd below hands it back to the caller.
	/// </summary>
	internal static unsafe void CopyRange(std.ContextBlock* b, double* _First, double* _Last, double* _Dest)
	{
		UninitializedCopy(_First, _Last, _Dest, (std.DoubleAllocator*)b);
	}

	internal static unsafe double* CopyRangeToEnd(std.ContextBlock* b, double* _First, double* _Last, double* _Dest)
	{
		return UninitializedCopy(_First, _Last, _Dest, (std.DoubleAllocator*)b);
	}

	internal static unsafe std.NodeListValue* GetConstListValue(std.NodeListPair* b)
	{
		return (std.NodeListValue*)b;
	}

	internal static unsafe void CopyRange(std.ContextBlock* b, double* _First, double* _Last, double* _Dest, std.CopyPolicy policy)
	{
		UninitializedCopy(_First, _Last, _Dest, (std.DoubleAllocator*)b);
	}

	internal static unsafe std.NodeAllocator* Forward(std.NodeAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyValue(std.NodeAllocator* allocator, std.ListNode** _Ptr)
	{
	}

	internal static unsafe void PropagateAllocator(std.NodeAllocator* _Left, std.NodeAllocator* _Right, std.AllocatorTag tag)
	{
	}

	internal static unsafe std.ListNode** Forward(std.ListNode** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.NodeAllocator* SelectNodeAllocator(std.NodeAllocator* b)
	{
		return b;
	}

	/// <summary>
	/// Both tags are accepted for overload selection only; the copy goes through CopyListNodes on
	/// the storage at the same address.
	/// </summary>
	internal static unsafe std.ListNode* CopyNodes(std.NodeList* b, std.NodeValue* _Val, std.NodeList._Copy_tag copyTag, std.AllocatorTag allocatorTag)
	{
		return CopyListNodes((std.NodeListStorage*)b, _Val);
	}

	internal static unsafe std._Really_trivial_ptr_iterator_tag* GetIteratorCategory(std._Really_trivial_ptr_iterator_tag* b, double** first, double** last)
	{
		return b;
	}

	/// <summary>
	/// Freeing a node here is the same single 64-byte release used by FreeListNode.
	/// </summary>
	internal static unsafe void DestroyListNode(std.NodeListStorage* b, std.ListNode* _Pnode)
	{
		DeallocateNodes((std.NodeAllocator*)b, _Pnode);
	}

	internal static unsafe std.NodeValue* Forward(std.NodeValue* _Arg)
	{
		return _Arg;
	}

	internal static double abs(double _Xx)
	{
		return Math.Abs(_Xx);
	}

	internal static unsafe MatrixUtilities* CopyFrom(MatrixUtilities* b, MatrixUtilities* source)
	{
		return b;
	}

	internal static unsafe MatrixUtilities* MoveFrom(MatrixUtilities* b, MatrixUtilities* source)
	{
		return b;
	}

	/// <summary>
	/// Subtracts the coefficient stored in the first eight bytes of b from v. For example, a stored
	/// 3.0 and a v of 5.0 give 2.0.
	/// </summary>
	internal static unsafe double SubtractFromValue(global::Fenlato.DSO.Filters.d.__l2.ZeroCoefficient* b, double v)
	{
		return v - *(double*)b;
	}

	/// <summary>
	/// Copies the double from e into the coefficient and returns b.
	/// </summary>
	internal static unsafe global::Fenlato.DSO.Filters.d.__l2.ZeroCoefficient* InitializeCoefficient(global::Fenlato.DSO.Filters.d.__l2.ZeroCoefficient* b, double* e)
	{
		*(double*)b = *e;
		return b;
	}

	/// <summary>
	/// Same subtraction as SubtractFromValue, applied to the pole coefficient.
	/// </summary>
	internal static unsafe double SubtractFromValueSecond(global::Fenlato.DSO.Filters.d.__l2.PoleCoefficient* b, double v)
	{
		return v - *(double*)b;
	}

	internal static unsafe global::Fenlato.DSO.Filters.d.__l2.PoleCoefficient* InitializeCoefficient(global::Fenlato.DSO.Filters.d.__l2.PoleCoefficient* b, double* e)
	{
		*(double*)b = *e;
		return b;
	}

	/// <summary>
	/// Halves v and then divides by the stored gain. For example, a gain of 4.0 and a v of 2.0 give
	/// 0.25. Under IEEE rules a zero gain yields infinity, or NaN when v is also 0.
	/// </summary>
	internal static unsafe double ScaleByHalfOverValue(global::Fenlato.DSO.Filters.d.__l18.GainCoefficient* b, double v)
	{
		return v * 0.5 / *(double*)b;
	}

	internal static unsafe global::Fenlato.DSO.Filters.d.__l18.GainCoefficient* InitializeCoefficient(global::Fenlato.DSO.Filters.d.__l18.GainCoefficient* b, double* e)
	{
		*(double*)b = *e;
		return b;
	}

	/// <summary>
	/// Release-then-free pattern for the 144-byte signal object, freed only when bit 0 of flags is
	/// set.
	/// </summary>
	internal static unsafe void* ReleaseSignalData(SignalData* b, uint flags)
	{
		ReleaseSignalData(b);
		if ((flags & 1) != 0)
		{
			delete(b, 144L);
		}
		return b;
	}

	/// <summary>
	/// Compares the two stored addresses; the loop ends when an iterator reaches the end address.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(std.DoubleIterator* b, std.DoubleIterator* _Right)
	{
		return *(long*)b == *(long*)_Right == false;
	}

	/// <summary>
	/// Adds 8 bytes, the size of one double, to the stored address. No end check is done here, so
	/// callers stop using IsNotEqual against an end iterator.
	/// </summary>
	internal static unsafe std.DoubleIterator* Increment(std.DoubleIterator* b)
	{
		*(long*)b = *(long*)b + 8;
		return b;
	}

	/// <summary>
	/// The stored word is the element's address, so it is returned without any offset.
	/// </summary>
	internal static unsafe double* Dereference(std.DoubleIterator* b)
	{
		return (double*)(*(long*)b);
	}

	/// <summary>
	/// The begin iterator copies the context block's first word, which GetData also treats as the
	/// address of the first double.
	/// </summary>
	internal static unsafe std.DoubleConstIterator* GetBeginIterator(std.ContextBlock* b, std.DoubleConstIterator* e)
	{
		*(long*)e = *(long*)b;
		return e;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(std.DoubleIterator* b, std.DoubleIterator* _Right)
	{
		return *(long*)b == *(long*)_Right;
	}

	/// <summary>
	/// Stores only the element address; the container argument is not read.
	/// </summary>
	internal static unsafe std.DoubleConstIterator* InitializeIterator(std.DoubleConstIterator* b, double* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)b = (long)_Parg;
		return b;
	}

	internal static unsafe void VerifyRange(std.DoubleIterator* b, std.DoubleIterator* _Right)
	{
	}

	internal static unsafe std.DoubleIterator* InitializeIterator(std.DoubleIterator* b, double* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)b = (long)_Parg;
		return b;
	}

	/// <summary>
	/// Reverses, in place, the 8-byte elements from _First up to but not including _Last.
	/// </summary>
	internal static unsafe void Reverse(double* _First, double* _Last)
	{
		__std_reverse_trivially_swappable_8(_First, _Last);
	}

	/// <summary>
	/// Builds the ordered container from the doubles between the two pointers, ordered by a default
	/// LessComparer.
	/// </summary>
	internal static unsafe std.OrderedDoubles* InitializeFromRange(std.OrderedDoubles* b, double* _First, double* _Last)
	{
		std.LessComparer comparer = default(std.LessComparer);
		ConstructFromRange(b, _First, _Last, comparer);
		return b;
	}

	internal static unsafe std.ValueHolder* AddressOf(std.ValueHolder* _Val)
	{
		return _Val;
	}

	internal static unsafe void ReverseRange(double* _First, double* _Last)
	{
		__std_reverse_trivially_swappable_8(_First, _Last);
	}

	internal static unsafe double** Forward(double** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void Reverse(double* _First, double* _Last, std.IteratorTag tag)
	{
		__std_reverse_trivially_swappable_8(_First, _Last);
	}

	internal static std.LessComparer Forward(std.LessComparer _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Strict less-than on the pointed-to doubles. Any comparison involving NaN is false, so NaN
	/// never orders before another value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLessThan(std.LessComparer* b, double* _Left, double* _Right)
	{
		return *_Left < *_Right;
	}

	internal static unsafe double** Move(double** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void Measure(BaseModeMeasurement* b, DeviceConfiguration* device, Signal* signal)
	{
	}

	internal static unsafe BaseModeMeasurement* CopyFrom(BaseModeMeasurement* b, BaseModeMeasurement* source)
	{
		return b;
	}

	/// <summary>
	/// Release-then-free pattern for the Eye object, freeing 377784 bytes when bit 0 of flags is
	/// set.
	/// </summary>
	internal static unsafe void* ReleaseEye(Eye* b, uint flags)
	{
		ReleaseEye(b);
		if ((flags & 1) != 0)
		{
			delete(b, 377784L);
		}
		return b;
	}

	/// <summary>
	/// Release-then-free pattern, freeing 112 bytes when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseMaskMeasurementConfig(MaskMeasurementConfigNative* b, uint flags)
	{
		ReleaseMaskMeasurementConfig(b);
		if ((flags & 1) != 0)
		{
			delete(b, 112L);
		}
		return b;
	}

	/// <summary>
	/// Forwards to the SizeProxy Assign by reinterpreting both addresses, so the proxies must start
	/// with a SizeProxy.
	/// </summary>
	internal static unsafe std.RangeProxy* Assign(std.RangeProxy* b, std.RangeProxy* _Right)
	{
		Assign((std.SizeProxy*)b, (std.SizeProxy*)_Right);
		return b;
	}

	internal static unsafe std.Allocator* CopyAllocator(std.Allocator* b, std.Allocator* _Al)
	{
		return b;
	}

	internal static unsafe std.Allocator* GetNodeAllocator(std.AllocatorBase* b)
	{
		return (std.Allocator*)b;
	}

	/// <summary>
	/// Frees the head node read from the first word as one 184-byte block. The stale address stays
	/// in place until it is overwritten.
	/// </summary>
	internal static unsafe void FreeListHead(std.AllocatorBase* b)
	{
		DeallocateNodes((std.Allocator*)b, (std.BlockPointer*)(*(long*)b));
	}

	/// <summary>
	/// Self-assignment is skipped so ClearBlockList cannot empty the source before CopyBlockList
	/// copies it.
	/// </summary>
	internal static unsafe std.SizeProxy* Assign(std.SizeProxy* b, std.SizeProxy* _Right)
	{
		if (b != _Right)
		{
			ClearBlockList(b);
			std.SizeProxy._Copy_tag e = default(std.SizeProxy._Copy_tag);
			CopyBlockList(b, _Right, e);
		}
		return b;
	}

	internal static unsafe std.BlockListPair* GetBlockPair(std.BlockListCore* b)
	{
		return (std.BlockListPair*)b;
	}

	internal static unsafe std.Allocator* GetNodeAllocator(std.BlockListPair* b)
	{
		return (std.Allocator*)b;
	}

	internal static unsafe std.BlockListValue* GetListValue(std.AllocatorBase* b)
	{
		return (std.BlockListValue*)b;
	}

	internal static unsafe std.BlockBase* GetBlockBase(std.AllocatorBase* b)
	{
		return (std.BlockBase*)b;
	}

	internal static unsafe std.BlockBase* GetConstBlockBase(std.AllocatorBase* b)
	{
		return (std.BlockBase*)b;
	}

	internal static unsafe void FreeListNode(std.AllocatorBase* b, std.BlockPointer* _Pnode)
	{
		DeallocateNodes((std.Allocator*)b, _Pnode);
	}

	internal static unsafe void InitializeListStorage(std.AllocatorBase* b, std.Allocator* _Al)
	{
	}

	/// <summary>
	/// Begin copies the first word of the list, which holds the head node's address.
	/// </summary>
	internal static unsafe std.BlockListIterator* GetBeginIterator(std.SizeProxy* b, std.BlockListIterator* e)
	{
		*(long*)e = *(long*)b;
		return e;
	}

	internal static unsafe std.BlockListPair* GetConstBlockPair(std.BlockListCore* b)
	{
		return (std.BlockListPair*)b;
	}

	internal static unsafe std.BlockBase* GetBlockBase(std.BlockListCore* b)
	{
		return (std.BlockBase*)b;
	}

	internal static unsafe std.BlockBase* GetConstBlockBase(std.BlockListCore* b)
	{
		return (std.BlockBase*)b;
	}

	internal static unsafe std.BlockListValue* GetListValue(std.BlockListPair* b)
	{
		return (std.BlockListValue*)b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqual(std.BlockIterator* b, std.BlockIterator* _Right)
	{
		return *(long*)b == *(long*)_Right == false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(std.BlockIterator* b, std.BlockIterator* _Right)
	{
		return *(long*)b == *(long*)_Right;
	}

	internal static unsafe std.BlockListIterator* InitializeIterator(std.BlockListIterator* b, std.BlockPointer* _Pnode, std.BlockListValue* _Plist)
	{
		*(long*)b = (long)_Pnode;
		return b;
	}

	/// <summary>
	/// Block-list heads use the same 0/8/16 link offsets as the other containers here.
	/// </summary>
	internal static unsafe std.BlockPointer** GetRightLink(std.BlockListValue* b)
	{
		return (std.BlockPointer**)(*(long*)b + 16);
	}

	internal static unsafe std.BlockPointer** GetLeftLink(std.BlockListValue* b)
	{
		return (std.BlockPointer**)(*(long*)b);
	}

	internal static unsafe std.BlockPointer** GetParentLink(std.BlockListValue* b)
	{
		return (std.BlockPointer**)(*(long*)b + 8);
	}

	internal static unsafe std.Allocator* GetConstNodeAllocator(std.AllocatorBase* b)
	{
		return (std.Allocator*)b;
	}

	internal static unsafe void OrphanListIterators(std.AllocatorBase* b)
	{
	}

	internal static unsafe void FreeListHeadProxy(std.AllocatorBase* b)
	{
	}

	internal static unsafe std.Allocator* GetConstNodeAllocator(std.BlockListPair* b)
	{
		return (std.Allocator*)b;
	}

	internal static unsafe std.BlockIterator* ConstructIterator(std.BlockIterator* b)
	{
		ConstructIteratorBase((std.BlockIteratorBase*)b);
		return b;
	}

	internal static unsafe std.BlockIterator* InitializeIterator(std.BlockIterator* b, std.BlockPointer* _Pnode, std.BlockListValue* _Plist)
	{
		*(long*)b = (long)_Pnode;
		return b;
	}

	internal static unsafe std.BlockPointer* AllocateNodes(std.Allocator* b, ulong _Count)
	{
		ulong e = _Count * 184;
		if (100254043878856258uL < _Count)
		{
			e = ulong.MaxValue;
		}
		void* p;
		if (e >= 4096)
		{
			p = AllocateAligned(e);
		}
		else if (e != 0L)
		{
			p = @new(e);
		}
		else
		{
			p = null;
		}
		return (std.BlockPointer*)p;
	}

	internal static unsafe std.BlockIteratorBase* InitializeIterator(std.BlockIteratorBase* b, std.BlockPointer* _Pnode, std.BlockListValue* _Plist)
	{
		*(long*)b = (long)_Pnode;
		return b;
	}

	internal static unsafe std.SizeProxy* AddressOf(std.SizeProxy* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Frees one 184-byte node, the size AllocateNodes gives for a count of one.
	/// </summary>
	internal static unsafe void DeallocateNodes(std.Allocator* _Al, std.BlockPointer* _Ptr)
	{
		delete(_Ptr, 184L);
	}

	internal static unsafe void PropagateAllocator(std.Allocator* _Left, std.Allocator* _Right)
	{
	}

	internal static unsafe std.BlockListValue* AddressOf(std.BlockListValue* _Val)
	{
		return _Val;
	}

	internal static unsafe std.BlockPointer** AddressOf(std.BlockPointer** _Val)
	{
		return _Val;
	}

	internal static unsafe void ConstructValue(std.Allocator* allocator, std.BlockPointer** _Ptr, std.BlockPointer** b)
	{
		*(long*)_Ptr = *(long*)b;
	}

	internal static unsafe std.BlockValue* AddressOf(std.BlockValue* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Computes the same saturated byte count as the 184-byte AllocateNodes, without allocating.
	/// For example, a count of 3 gives 552, and any count above the threshold gives ulong.MaxValue.
	/// </summary>
	internal static ulong GetBlockAllocationSize(ulong _Count)
	{
		ulong b = _Count * 184;
		ulong e;
		if (100254043878856258uL >= _Count)
		{
			e = b;
		}
		else
		{
			e = ulong.MaxValue;
		}
		b = e;
		return b;
	}

	internal static unsafe std.BlockListValue* GetConstListValue(std.AllocatorBase* b)
	{
		return (std.BlockListValue*)b;
	}

	internal static unsafe std.BlockBase* SelectIterator(std.SizeProxy* b, std.BlockBase* e)
	{
		return e;
	}

	internal static unsafe std.BlockListValue* GetConstListValue(std.BlockListPair* b)
	{
		return (std.BlockListValue*)b;
	}

	internal static unsafe std.Allocator* Forward(std.Allocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyValue(std.Allocator* allocator, std.BlockPointer** _Ptr)
	{
	}

	internal static unsafe void PropagateAllocator(std.Allocator* _Left, std.Allocator* _Right, std.AllocatorTag tag)
	{
	}

	internal static unsafe std.BlockPointer** Forward(std.BlockPointer** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ReleaseBlockScratch(std.BlockScratch* b)
	{
	}

	/// <summary>
	/// Stores a new head from BuyBlockListHead in the first word, replacing any previous address
	/// without freeing it.
	/// </summary>
	internal static unsafe void AllocateListHead(std.AllocatorBase* b)
	{
		*(long*)b = (long)BuyBlockListHead(b);
	}

	/// <summary>
	/// The tags only select this overload; copying is done by CopyBlockNodes on the storage at b.
	/// </summary>
	internal static unsafe std.BlockPointer* CopyNodes(std.SizeProxy* b, std.BlockValue* _Val, std.SizeProxy._Copy_tag copyTag, std.AllocatorTag allocatorTag)
	{
		return CopyBlockNodes((std.AllocatorBase*)b, _Val);
	}

	internal static unsafe std.BlockBase* Forward(std.BlockBase* _Arg)
	{
		return _Arg;
	}

	internal static unsafe double* Identity(double* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Writes the double from b into _Ptr; the allocator argument is not read.
	/// </summary>
	internal static unsafe void AssignValue(std.DoubleAllocator* allocator, double* _Ptr, double* b)
	{
		*_Ptr = *b;
	}

	internal static unsafe void DestroyListNode(std.AllocatorBase* b, std.BlockPointer* _Pnode)
	{
		DeallocateNodes((std.Allocator*)b, _Pnode);
	}

	internal static unsafe std.BlockValue* Forward(std.BlockValue* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Compares only the single byte each pointer addresses, not whole strings; pointers to
	/// different strings that share a first byte compare equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqual(sbyte* _Left, sbyte* _Right)
	{
		return *_Left == *_Right;
	}

	internal static unsafe global::Fenlato.DSO.Measurements.EyeTopBase* CopyFrom(global::Fenlato.DSO.Measurements.EyeTopBase* b, global::Fenlato.DSO.Measurements.EyeTopBase* source)
	{
		return b;
	}

	internal static unsafe global::Fenlato.DSO.Measurements.EyeTopBase* MoveFrom(global::Fenlato.DSO.Measurements.EyeTopBase* b, global::Fenlato.DSO.Measurements.EyeTopBase* source)
	{
		return b;
	}

	internal static unsafe BaseMeasurement* CopyFrom(BaseMeasurement* b, BaseMeasurement* source)
	{
		return b;
	}

	internal static unsafe BaseMeasurement* MoveFrom(BaseMeasurement* b, BaseMeasurement* source)
	{
		return b;
	}

	internal static unsafe EyeAmplitudeNRZ* CopyFrom(EyeAmplitudeNRZ* b, EyeAmplitudeNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeAmplitudeNRZ* MoveFrom(EyeAmplitudeNRZ* b, EyeAmplitudeNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeCrossingNRZ* CopyFrom(EyeCrossingNRZ* b, EyeCrossingNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeCrossingNRZ* MoveFrom(EyeCrossingNRZ* b, EyeCrossingNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeHeightNRZ* CopyFrom(EyeHeightNRZ* b, EyeHeightNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeHeightNRZ* MoveFrom(EyeHeightNRZ* b, EyeHeightNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeJitterNRZ* CopyFrom(EyeJitterNRZ* b, EyeJitterNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeJitterNRZ* MoveFrom(EyeJitterNRZ* b, EyeJitterNRZ* source)
	{
		return b;
	}

	internal static unsafe EyeCrossingPercentage* CopyFrom(EyeCrossingPercentage* b, EyeCrossingPercentage* source)
	{
		return b;
	}

	internal static unsafe EyeCrossingPercentage* MoveFrom(EyeCrossingPercentage* b, EyeCrossingPercentage* source)
	{
		return b;
	}

	internal static unsafe EyeOma* CopyFrom(EyeOma* b, EyeOma* source)
	{
		return b;
	}

	internal static unsafe EyeOma* MoveFrom(EyeOma* b, EyeOma* source)
	{
		return b;
	}

	internal static unsafe EyeAOP* CopyFrom(EyeAOP* b, EyeAOP* source)
	{
		return b;
	}

	internal static unsafe EyeAOP* MoveFrom(EyeAOP* b, EyeAOP* source)
	{
		return b;
	}

	internal static unsafe EyePeakToPeak* CopyFrom(EyePeakToPeak* b, EyePeakToPeak* source)
	{
		return b;
	}

	internal static unsafe EyePeakToPeak* MoveFrom(EyePeakToPeak* b, EyePeakToPeak* source)
	{
		return b;
	}
}
