/*
 * Holds a fixed lookup table from a set of BaseId values to a single CondId number. Each key lists
 * the values in ascending order, and every value in the key is followed by a comma. CondContainer
 * builds such a string from its BaseIds and reads the number here before it reports progress, so
 * Init must fill the table before any container sends. Different keys can map to the same number,
 * for example "0," and "84," both give 18.
 */
using System.Collections.Generic;

public class BaseCondId : Singleton<BaseCondId>, IInit
{
    /// <summary>
    /// Keys must match the text that the MatchCondId methods build, character for character: the
    /// trailing comma belongs to every key, so looking up "57,60" without it finds nothing.
    /// </summary>
    public Dictionary<string, int> CondIdList = new Dictionary<string, int>();

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a key that already exists, so Init can run only
    /// once per instance; a second call fails on its first entry. A key with one number matches a
    /// container that tracks one BaseId, while "57,59,60," needs all three BaseIds together in one
    /// container.
    /// </summary>
    public void Init()
    {
        // The order in which entries are inserted has no effect on lookups; only the key text
        // counts.
        CondIdList.Add("57,60,", 104);
        CondIdList.Add("57,59,60,", 57);
        CondIdList.Add("61,63,", 76);
        CondIdList.Add("61,64,", 77);
        CondIdList.Add("61,65,", 78);
        CondIdList.Add("61,66,", 79);
        CondIdList.Add("61,67,", 80);
        CondIdList.Add("61,68,", 81);
        CondIdList.Add("61,69,", 82);
        CondIdList.Add("61,70,", 83);
        CondIdList.Add("61,71,", 84);
        CondIdList.Add("61,72,", 85);
        CondIdList.Add("61,73,", 86);
        CondIdList.Add("62,74,", 87);
        CondIdList.Add("62,75,", 88);
        CondIdList.Add("76,", 89);
        CondIdList.Add("67,77,", 92);
        CondIdList.Add("78,", 93);
        CondIdList.Add("63,77,", 94);
        CondIdList.Add("74,", 95);
        CondIdList.Add("15,", 12);
        CondIdList.Add("16,", 13);
        CondIdList.Add("17,", 14);
        CondIdList.Add("31,", 15);
        CondIdList.Add("32,", 16);
        CondIdList.Add("0,", 18);
        CondIdList.Add("83,", 4);
        CondIdList.Add("105,", 8);
        CondIdList.Add("92,", 11);
        CondIdList.Add("93,", 34);
        CondIdList.Add("94,", 35);
        CondIdList.Add("90,", 39);
        CondIdList.Add("95,", 40);
        CondIdList.Add("91,", 41);
        CondIdList.Add("96,", 42);
        CondIdList.Add("97,", 43);
        CondIdList.Add("98,", 44);
        CondIdList.Add("99,", 45);
        CondIdList.Add("100,", 46);
        CondIdList.Add("101,", 47);
        CondIdList.Add("102,", 48);
        CondIdList.Add("103,", 49);
        CondIdList.Add("104,", 103);
        CondIdList.Add("86,", 106);
        CondIdList.Add("87,", 107);
        CondIdList.Add("88,", 108);
        CondIdList.Add("89,", 113);
        CondIdList.Add("120,", 100);
        CondIdList.Add("121,", 101);
        CondIdList.Add("119,", 17);
        CondIdList.Add("84,", 18);
        CondIdList.Add("85,", 19);
        CondIdList.Add("106,", 24);
        CondIdList.Add("107,", 25);
        CondIdList.Add("108,", 26);
        CondIdList.Add("109,", 27);
        CondIdList.Add("110,", 28);
        CondIdList.Add("111,", 29);
        CondIdList.Add("112,", 30);
        CondIdList.Add("113,", 31);
        CondIdList.Add("114,", 32);
        CondIdList.Add("115,", 33);
        CondIdList.Add("116,", 36);
        CondIdList.Add("117,", 37);
        CondIdList.Add("118,", 102);
        CondIdList.Add("38,", 90);
        CondIdList.Add("38,39,", 22);
        CondIdList.Add("38,40,", 23);
        CondIdList.Add("37,38,", 21);
        CondIdList.Add("14,", 109);
        CondIdList.Add("122,", 5);
        CondIdList.Add("1,", 1);
        CondIdList.Add("123,", 3);
        CondIdList.Add("124,", 20);
        CondIdList.Add("125,", 304);
        CondIdList.Add("126,", 305);
        CondIdList.Add("127,", 306);
        CondIdList.Add("128,", 307);
        CondIdList.Add("129,", 308);
        CondIdList.Add("130,", 311);
        CondIdList.Add("131,", 309);
        CondIdList.Add("132,", 310);
        CondIdList.Add("133,", 316);
        CondIdList.Add("134,", 323);
    }
}
