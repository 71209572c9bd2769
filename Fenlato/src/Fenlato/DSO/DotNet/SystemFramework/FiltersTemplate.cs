using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public partial class FiltersTemplate : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Native template that AddChild links children into.
        /// </summary>
        unsafe private Fenlato.DSO.SystemFramework.FiltersTemplate* _nativeTemplate;

        private string _name;
        private string _id;
        private Filter _filter;
        private BaseFilterParams _filterParams;
        private FiltersTemplate _parent;
        /// <summary>
        /// FindById and Copy enumerate this without a null check, so it must never be null.
        /// </summary>
        private ObservableCollection<FiltersTemplate> _children;

        private int _graphWidth;
        private int _graphHeight;

        unsafe private Fenlato.DSO.SystemFramework.BaseFilter* _nativeFilter;
        unsafe private Fenlato.DSO.SystemFramework.BaseFilterParameters* _nativeFilterParams;

        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate first, so a handler removed at the same moment cannot cause a null
        /// call.
        /// </summary>
        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// A childless template and its native node over the native parameter block of its params.
        /// </summary>
        unsafe public FiltersTemplate(Filter filter, BaseFilterParams filterParams, string id)
        {
            _filter = filter;
            _filterParams = filterParams;
            _id = id;
            _children = new ObservableCollection<FiltersTemplate>();
            _nativeFilterParams = filterParams != null ? NativeParamsOf(filterParams) : null;
            _nativeTemplate = Module1.CreateFiltersTemplate(filter, _nativeFilterParams);
            _nativeFilter = &_nativeTemplate->Filter;
        }

        /// <summary>
        /// Gives the params a native block unless they have one (a copy shares its source's params
        /// and block). Kept out of line so a template without params never loads the WPF-bound
        /// params type (Mono).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        unsafe private static Fenlato.DSO.SystemFramework.BaseFilterParameters* NativeParamsOf(BaseFilterParams filterParams)
        {
            if (filterParams.GetNativeParams() == null)
                filterParams.SetNativeParams((Fenlato.DSO.SystemFramework.BaseFilterParameters*)Module1.@new(56UL));
            return filterParams.GetNativeParams();
        }

        private void ReleaseManaged()
        {
        }

        [Browsable(false)]
        public ObservableCollection<FiltersTemplate> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
                // Replacing the collection raises a change event; editing items inside it does
                // not.
                NotifyPropertyChanged("Children");
            }
        }

        [Browsable(false)]
        public FiltersTemplate Parent
        {
            get
            {
                return _parent;
            }
            // Only this class sets it, through AddChild.
            private set
            {
                _parent = value;
            }
        }

        [DisplayName("(Name)")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        [DisplayName("(Id)")]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        [DisplayName("Filter")]
        public Filter FilterType
        {
            get
            {
                return _filter;
            }
        }

        [DisplayName("Filter Parameters")]
        public BaseFilterParams FilterParameters
        {
            get
            {
                return _filterParams;
            }
            set
            {
                _filterParams = value;
            }
        }

        /// <summary>
        /// Joins names with backslashes from the root down, e.g. root "A" with child "B" gives
        /// "A\B".
        /// </summary>
        public string FullPathName
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.FullPathName + "\\" + _name;
                }
                else
                {
                    return _name;
                }
            }
        }

        public int GraphWidth
        {
            get { return _graphWidth; }
            set { _graphWidth = value; }
        }

        public int GraphHeight
        {
            get { return _graphHeight; }
            set { _graphHeight = value; }
        }
    
        //! A method to find a saved template in the library
        /*!
          \param id the id of the template you want to search for
          \return The template which have the specified id, null if not found.
        */
        public FiltersTemplate FindById(string id)
        {
            // Depth-first search that checks this template before its children.
            if (_id == id)
            {
                return this;
            }
            else
            {
                foreach (var item in _children)
                {
                    var foundItem = item.FindById(id);
                    if (foundItem != null)
                    {
                        return foundItem;
                    }
                }
                return null;
            }
        }

		//! A method to find the root template of a template
        /*!
          \return The root template
        */
        public FiltersTemplate FindRootTemplate()
        {
            // Walks up the parent links; each call adds one stack level per ancestor.
            if (_parent != null)
            {
                return _parent.FindRootTemplate();
            } 
            else 
            {
                return this;
            }
        }

        //! A method to copy a filter template
        /*!
          \param source the source template to copy. This should be the root template.
          \return The copied template.
        */
        public static FiltersTemplate Copy(FiltersTemplate source)
        {
            // The filter params are shared by reference, not cloned, so editing the copy's params
            // changes the source's too.
            var retTemplate = new FiltersTemplate(source._filter, source._filterParams, source._id);
            retTemplate._name = source._name;
            retTemplate._graphWidth = source._graphWidth;
            retTemplate._graphHeight = source._graphHeight;
            // Children are copied recursively and linked through AddChild, so the copy gets its
            // own parent links and native links.
            foreach (var childTemplate in source._children)
            {
                retTemplate.AddChild(FiltersTemplate.Copy(childTemplate));
            }
            return retTemplate;
        }

        //! A method to add a filter as a child of this filter
        /*!
          \param child The filter to add as a child.
         */ 
        unsafe public void AddChild(FiltersTemplate child)
        {
            // The native link is made first, then the managed parent and the collection, then the
            // change event.
            Module1.AddChild(this._nativeTemplate, child._nativeTemplate);
            child._parent = this;
            this._children.Add(child);
            this.NotifyPropertyChanged("Children");
        }

        //! A method to convert the filter template from C# to C++
        /*!
          This method will convert the FiltersTemplate from C# to C++ so it can be used
          in the engine processing.
          \return The FiltersTemplates in C++ class.
        */
        unsafe public Fenlato.DSO.SystemFramework.FiltersTemplate* GetNativeTemplate()
        {
            return this._nativeTemplate;
        }

        unsafe public void SetIsAligned(bool value)
        {
            // Sets the native aligned flag; the managed side keeps no copy of it.
            Module1.SetIsAligned(this._nativeTemplate, value);
        }

        void NotifyPropertyChanged(string info)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
