using System.Diagnostics.CodeAnalysis;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    /// <summary>
    /// Plain data record describing one extraction block; it performs no range checks of its own.
    /// </summary>
    public class BlockInfoNet
    {
        public int channelIndex;               // source channel index
        public ushort startingAddress;         // where, in source channel, to start extracting
        public int length;                     // how many samples, starting at _src, to extract
        public int valueIndex;                 // _minMaxValues index where results should be placed


    }

}
