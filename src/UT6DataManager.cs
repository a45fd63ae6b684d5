/*
 * Parses two TSV text assets into UT6 exercise, interaction and panel data, and serves that data
 * and a filtered exercise view to other components. The tables are parsed again on every
 * localization event. The getters need at least one parse to have run first, since ut6Data starts
 * unset.
 */
using UnityEngine;

using System.Collections.Generic;
using I2.Loc;


public class UT6DataManager : MonoBehaviour
{
    UT6Data ut6Data;

    public TextAsset tablaEjercicios;
    public TextAsset tablaInteracciones;


    private void Start()
    {
        LocalizationManager.OnLocalizeEvent += LoadTableData;
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling a destroyed component.
        LocalizationManager.OnLocalizeEvent -= LoadTableData;
    }

    public void LoadTableData()
    {
        ut6Data = UT6TsvParser.GetData(tablaEjercicios, tablaInteracciones);
        Debug.Log("UT6DataManager: Data loaded");
    }

    public Dictionary<int, UT6Data.Ejercicio> GetEjercicios()
    {
        return ut6Data.Ejercicios;
    }

    public Dictionary<int, UT6Data.Interaccion> GetInteracciones()
    {
        return ut6Data.Interacciones;
    }

    public Dictionary<int, PanelData> GetPanelData()
    {
        return ut6Data.panelData;
    }

    /// <summary>
    /// Blank filters return the stored dictionary itself, not a copy.
    /// </summary>
    public Dictionary<int, UT6Data.Ejercicio> FilterExercise(string filter)
    {
        if (string.IsNullOrWhiteSpace(filter))
            return ut6Data.Ejercicios;

        Dictionary<int, UT6Data.Ejercicio> filteredEjercicios = new Dictionary<int, UT6Data.Ejercicio>();

        foreach (UT6Data.Ejercicio ejercicio in ut6Data.Ejercicios.Values)
        {
            // A match is a case-insensitive substring of the localized exercise text or of the id,
            // so filter "12" keeps id 112.
            if (SAIM.S.TORVAVOLocalization.GetLocalizedString(TORVAVOLocalizationManager.localizationTables.Ejercicios, ejercicio.id.ToString()).ToLower().Contains(filter.ToLower())
                || ejercicio.id.ToString().ToLower().Contains(filter.ToLower()))
            {
                filteredEjercicios.Add(ejercicio.id, ejercicio);
            }
        }

        return filteredEjercicios;
    }

}
