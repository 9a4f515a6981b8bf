/*
 * Keeps key/value attributes in a list in insertion order, so the same key may occur several
 * times, unlike a dictionary. The constructors and AddRange overloads append the entries of an
 * array, list or other map. The typed Add overloads first wrap a key and value in a new
 * LGeoAttribute. Remove deletes by key, RemoveAt by position, and enumeration yields the entries
 * as plain objects in list order.
 */
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    //Ersatz für C++-std::multimap<LGeoAttribute, LGeoAttributeValue>
    public class LGeoAttributeMap : System.Collections.IEnumerable
    {
        /// <summary>
        /// Exposed through CaseLess and false after construction.
        /// </summary>
        private bool m_IsCaseless;
        private List<LGeoAttribute> m_Attributes = new List<LGeoAttribute>();

        public LGeoAttributeMap()
        {
            this.m_IsCaseless = false;
        }

        public LGeoAttributeMap( LGeoAttribute[] attries )
            : this()
        {
            this.AddRange( attries );
        }

        public LGeoAttributeMap( List<LGeoAttribute> list )
            : this()
        {
            this.AddRange( list );
        }

        public LGeoAttributeMap( LGeoAttributeMap attributes )
            : this()
        {
            this.AddRange( attributes );
        }

        public void AddRange( LGeoAttribute[] array )
        {
            m_Attributes.AddRange( array );
        }

        public void AddRange( List<LGeoAttribute> list )
        {
            m_Attributes.AddRange( list );
        }

        /// <summary>
        /// Walks the other map's enumerator and appends each entry. Both maps then hold the same
        /// attribute objects, so changing one shows in the other.
        /// </summary>
        public void AddRange( LGeoAttributeMap map )
        {
            foreach( LGeoAttribute curAttribute in map )
                m_Attributes.Add( curAttribute );
        }

        /// <summary>
        /// The parameter is passed by ref but never reassigned. The referenced attribute object
        /// itself is appended.
        /// </summary>
        public void Add( ref LGeoAttribute attr )
        {
            m_Attributes.Add( attr );
        }

        public void Add( string key, string value )
        {
            LGeoAttribute attribute = new LGeoAttribute( key, value );
            m_Attributes.Add( attribute );
        }

        public void Add( string key, double value )
        {
            LGeoAttribute attribute = new LGeoAttribute( key, value );
            m_Attributes.Add( attribute );
        }

        public void Add( string key, int value )
        {
            LGeoAttribute attribute = new LGeoAttribute( key, value );
            m_Attributes.Add( attribute );
        }

        public void Add( string key, long value )
        {
            LGeoAttribute attribute = new LGeoAttribute( key, value );
            m_Attributes.Add( attribute );
        }

        public void Add( string key, bool value )
        {
            LGeoAttribute attribute = new LGeoAttribute( key, value );
            m_Attributes.Add( attribute );
        }

        public void Add( string key, LGeoDateTime datetime )
        {
            LGeoAttribute attribute = new LGeoAttribute( key, datetime );
            m_Attributes.Add( attribute );
        }

        public void Clear()
        {
            this.m_Attributes.Clear();
        }

        /// <summary>
        /// The uint is cast to int without a check. A value above int.MaxValue becomes negative,
        /// and List.RemoveAt then throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveAt( uint index )
        {
            this.m_Attributes.RemoveAt( ( int )index );
        }

        public void Remove( string key )
        {
            // Removes every entry whose key matches by ordinal, case-sensitive string equality.
            // With duplicates all of them go, and a missing key removes nothing.
            m_Attributes.RemoveAll( curAttribute => curAttribute.Key == key );
        }

        public int Count { get { return this.m_Attributes.Count; } }

        public bool CaseLess { get { return this.m_IsCaseless; } set { this.m_IsCaseless = value; } }

        /// <summary>
        /// Explicit interface implementation, so foreach over the map works but each entry comes
        /// back typed as object. The loop reads by index, so the current Count is read on each
        /// step.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for( int i = 0; i < this.m_Attributes.Count; i++ )
                yield return ( object )this.m_Attributes[ i ];
            yield break;
        }
    }
}
