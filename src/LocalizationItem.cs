/*
 * One key's Finnish, English and Swedish texts, edited as multi-line inspector fields.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationItem
{
    public string key;
    [TextArea(1, 20)]
    public string fi;
    [TextArea(1, 20)]
    public string en;
    [TextArea(1, 20)]
    public string sv;
}
