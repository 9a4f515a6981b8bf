/*
 * Lets each geometry object report its kind, which LGeoObjectCollection.AddRange switches on.
 */
namespace Peltator.Api.LGeo
{
    public interface ILGeoObject
    {
        LGeoObjectType GetTyp();
    };
}
