/*
 * Sets the Localize component on this object to the key listed for the current exercise's genero.
 * UT6GC is read once at Start, after Awake has built the lookup.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenderBasedPatientData : MonoBehaviour
{
    private Localize localize;
    [Serializable]
    public struct GenderValue
    {
        public UT6Data.Genero gender;
        public string localizedKey;
    }
    private Dictionary<UT6Data.Genero, string> gendersValuesDict = new Dictionary<UT6Data.Genero, string>();
    public GenderValue[] gendersValues;
    public UT6GameController UT6GC;
    private void Awake()
    {
        localize = GetComponent<Localize>();

        foreach(GenderValue gv in gendersValues)
        {
            gendersValuesDict.Add(gv.gender, gv.localizedKey);
        }
    }

    private void Start()
    {
        // Throws if the current genero has no entry in gendersValues.
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(localize, TORVAVOLocalizationManager.localizationTables.Game, gendersValuesDict[UT6GC.currentEJ.genero]);
    }

}
