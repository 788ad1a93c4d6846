/*
 * Root object that JsonUtility fills from the translations JSON's items array.
 */
using System.Collections.Generic;

[System.Serializable]
public class LocalizationData
{
    public List<LocalizationItem> items;
}
