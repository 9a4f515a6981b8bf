/*
 * Numbers six data types, with string at zero and the rest counting upward.
 */
namespace Peltator.Api.LGeo
{
    public enum LGeoDatatypeEnum
    {
        lgeoString = 0,
        lgeoDouble,
        lgeoInt32,
        lgeoInt64,
        lgeoBool,
        lgeoDateTime
    };
}
