/*
 * Wraps a graph number in a value type. The static factories give the reserved values: 0 for the
 * current graph, -1 for invalid, -2 for all graphs and 1000000 for the media player, and the
 * properties test for these. Equality compares only the wrapped number.
 */
using System;

namespace BaseEngine
{
    /// <summary>
    /// all graph are numbered from 0 to N
    /// m_ID == 0 - is current graph
    /// m_ID == 1 - first graph in graphs list
    /// </summary>
    public struct GraphID : IComparable<GraphID>, IEquatable<GraphID>
    {
        private int ID;

        public int UnsafeID
        {
            get
            {
                return ID;
            }
        }

        public GraphID(int id)
        {
            ID = id;
        }

        public bool IsCurrent
        {
            get
            {
                return (ID == 0);
            }
        }

        /// <summary>
        /// Any negative value counts as invalid, so ForAllGraphs (-2) also reports IsInvalid true
        /// and IsGood false. Callers that must tell the two apart need to compare with ForAllGraphs
        /// first.
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                return (ID < 0);
            }
        }

        public bool IsGood
        {
            get
            {
                return (ID >= 0);
            }
        }

        public bool IsMediaPlayer
        {
            get
            {
                return ID == 1000000;
            }
        }

        public bool Equals(GraphID other)
        {
            return other.ID == ID;
        }

        public int CompareTo(GraphID other)
        {
            return other.ID - ID;
        }

        public static GraphID Current()
        {
            return new GraphID(0);
        }

        public static GraphID Invalid()
        {
            return new GraphID(-1);
        }

        public static GraphID ForAllGraphs()
        {
            return new GraphID(-2);
        }

        public static GraphID MediaPlayerGraphID()
        {
            //!!!!!!!!! if changing this value recompile driver
            return new GraphID(1000000);
        }

    }
}
