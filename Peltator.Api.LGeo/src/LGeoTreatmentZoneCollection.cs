/*
 * Internal ordered list of treatment zones with counting, appending, clearing and enumeration.
 * AddRange appends another collection's zones one by one in that collection's enumeration order.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace Peltator.Api.LGeo
{
	internal class LGeoTreatmentZoneCollection : IEnumerable
	{
	    private List<LGeoTreatmentZone> m_Zones = new List<LGeoTreatmentZone>();
	    
	    public Int32 Count 
	    {
	    	get 
	    	{
	    		return m_Zones.Count;
	    	}
	    }
	    
	    public void Add(LGeoTreatmentZone zone)
	    {
	    	m_Zones.Add(zone);
	    }
	    
	    /// <summary>
	    /// Passing a non-empty collection to its own AddRange would change m_Zones while
	    /// enumerating it, which List&lt;T&gt; rejects with InvalidOperationException.
	    /// </summary>
	    public void AddRange(LGeoTreatmentZoneCollection zones)
	    {
	    	foreach (LGeoTreatmentZone zone in zones)
	    		m_Zones.Add(zone);
	    }

        public void Clear()
        {
            m_Zones.Clear();
        }
	
	    public System.Collections.IEnumerator GetEnumerator()
	    {
	    	foreach (LGeoTreatmentZone zone in m_Zones)
	    		yield return zone;
	    }
		
	}
}
