/*
 * Translates in both directions between the building-slot enum ePlace and TE.GameObjType, with one
 * case for each of the nine kinds the two share, so a slot index and an object type can be swapped
 * for one another.
 */
using UnityEngine;

public class FPHelper
{
    public enum ePlace
    {
        place = 0,
        // 0 - пустой плейс, 1-4 - готовые дома, 5-8 - здания.
        house1 = 1,
        house2 = 2,
        house3 = 3,
        house4 = 4,
        sawmill = 5,
        market = 6,
        bank = 7,
        lab = 8,
    }

    public static TE.GameObjType GetGOTypeByEPlaceType( ePlace placeType )
    {
        // Any ePlace value without a case, such as an integer cast outside 0-8, falls through to
        // TE.GameObjType.none.
        TE.GameObjType res = TE.GameObjType.none;
        switch ( placeType ) {
            case ePlace.place: { res = TE.GameObjType.place; break; }
            case ePlace.house1: { res = TE.GameObjType.house1; break; }
            case ePlace.house2: { res = TE.GameObjType.house2; break; }
            case ePlace.house3: { res = TE.GameObjType.house3; break; }
            case ePlace.house4: { res = TE.GameObjType.house4; break; }
            case ePlace.sawmill: { res = TE.GameObjType.sawmill; break; }
            case ePlace.market: { res = TE.GameObjType.market; break; }
            case ePlace.bank: { res = TE.GameObjType.bank; break; }
            case ePlace.lab: { res = TE.GameObjType.lab; break; }
        }
        return res;
    }

    public static ePlace GetEPlaceTypeByGOType( TE.GameObjType objType )
    {
        // Object types with no slot counterpart, for example TE.GameObjType.hydrant or lamp, map
        // to ePlace.place, the empty slot, so the result cannot tell them apart from a real empty
        // place.
        ePlace res = ePlace.place;
        switch ( objType ) {
            case TE.GameObjType.place: { res = ePlace.place; break; }
            case TE.GameObjType.house1: { res = ePlace.house1; break; }
            case TE.GameObjType.house2: { res = ePlace.house2; break; }
            case TE.GameObjType.house3: { res = ePlace.house3; break; }
            case TE.GameObjType.house4: { res = ePlace.house4; break; }
            case TE.GameObjType.sawmill: { res = ePlace.sawmill; break; }
            case TE.GameObjType.market: { res = ePlace.market; break; }
            case TE.GameObjType.bank: { res = ePlace.bank; break; }
            case TE.GameObjType.lab: { res = ePlace.lab; break; }
        }
        return res;
    }
}
