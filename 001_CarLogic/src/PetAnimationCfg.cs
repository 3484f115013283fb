/*
 * Holds a pet's animation names: one standby clip, random and special clip lists, and a racing
 * clip. SpecailAnim turns each special entry of the form "number|name" into a dictionary keyed by
 * the number, built on first read and kept. IsVaild checks that the fields the idle logic needs
 * are present.
 */
using System.Collections.Generic;

[TableFile(PK = "id")]
public class PetAnimationCfg:DUniqueInfo
{
    [TableColumn(Name = "id")]public int id;
    [TableColumn(Name = "standby")]public string standby;
    [TableColumn(Name = "random", Sp = ",")] public string[] random;
    [TableColumn(Name = "specail", Sp = ",")] public string[] specail;
    [TableColumn(Name = "racing")] public string racing;

    private Dictionary<int, string> _specailAnim;
    public Dictionary<int, string> SpecailAnim
    {
        get
        {
            // Built once. Even when specail is null, an empty dictionary is cached and returned
            // from then on.
            if (_specailAnim == null)
            {
                _specailAnim = new Dictionary<int, string>();
                if (specail != null)
                {
                    for (int i = 0, length = specail.Length; i < length; i++)
                    {
                        // An entry such as "3|jump" gives key 3 and value "jump". A non-numeric
                        // key makes int.Parse throw, a missing '|' leaves parts[1] out of range,
                        // and a repeated key makes Dictionary.Add throw ArgumentException.
                        var parts = specail[i].Split('|');
                        var key = int.Parse(parts[0]);
                        var value = parts[1];
                        _specailAnim.Add(key, value);
                    }
                }
                
            }
            return _specailAnim;
        }
    }

    public bool IsVaild()
    {
        // Needs a non-empty standby name plus non-null random and specail arrays. racing is not
        // checked, and empty arrays still pass.
        if (string.IsNullOrEmpty(standby)) return false;
        if(random == null) return false;
        if(specail == null) return false;
        return true;
    }
}
