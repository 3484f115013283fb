/*
 * Search window modes: SEARCH 0 and PASSWD 1.
 */
using UnityEngine;
public enum SearchWindowType
{
    SEARCH = 0,
    PASSWD = 1,
}
