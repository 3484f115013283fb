/*
 * Person info panel ids; values skip 5 and jump to PersonSpecial 10.
 */
using UnityEngine;

public enum PersonInfoSubId
{
    PersonInfoMain = 0,
    PersonInfo = 1,
    Car = 2,
    Dress = 3,
    Props = 4,
    Mate = 6,
    PersonSpecial = 10
}
