/*
 * Named integer rank codes held as public static fields, not constants. They can therefore be
 * reassigned at runtime and cannot appear in switch case labels. None is never assigned and so
 * defaults to 0. mode_Champion shares the value 1 with typeLevel, and the codes skip 16 and 17.
 */
using CarRaceGlobal;
using NetModule;

public class RankType
{
    public static int None;
    public static int typeLevel = 1;
    public static int typeCarNum = 2;
    public static int typeGlamour = 3;
    public static int typeChampion = 4;
    public static int typeAchievement = 5;
    public static int typeUpgradeNum = 6;
    public static int typeTrumpet = 7;
    public static int type8 = 8;
    public static int typeDiamond = 9;
    public static int type10 = 10;
    public static int typeHonor = 11;
    public static int typeGuild = 12;
    public static int typeGuildLevel = 13;
    public static int typeRich = 14;
    public static int typeCareer = 15;
    public static int typePet = 18;
    public static int typeLovers = 19;
    public static int typeHeartBeat = 20;
    public static int typePopularity = 21;
    public static int type100 = 100;
    public static int type1001 = 1001;
    public static int type2001 = 2001;
    public static int mode_Champion = 1;
    public static int typeFacebook = 50;
}
