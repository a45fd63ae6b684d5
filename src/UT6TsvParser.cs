using System;
using System.Collections.Generic;
using System.Globalization;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Reads the two exercise tables (tab-separated, one header line): exercises with their vital signs
/// and steps, and interactions with their grade, roles and, for panel interactions, title and
/// options. Texts that are I2 terms are given in the current language.
/// </summary>
public static class UT6TsvParser
{
    const int FirstStepColumn = 14;

    public static UT6Data GetData(TextAsset ejercicios, TextAsset interacciones)
    {
        UT6Data data = new UT6Data();

        foreach (string[] c in Rows(ejercicios.text))
        {
            UT6Data.Ejercicio e = new UT6Data.Ejercicio
            {
                id = int.Parse(c[0]),
                descripcion = Localized(c[1]),
                genero = (UT6Data.Genero)Enum.Parse(typeof(UT6Data.Genero), c[2]),
                vestiduraInicial = (UT6Data.Vestidura)Enum.Parse(typeof(UT6Data.Vestidura), c[3]),
                SPO2Inicial = float.Parse(c[4], CultureInfo.InvariantCulture),
                SPO2Final = float.Parse(c[5], CultureInfo.InvariantCulture),
                pulsioximetroInicio = bool.Parse(c[6]),
                monitorInicio = bool.Parse(c[7]),
                FCInicial = int.Parse(c[8]),
                FCFinal = int.Parse(c[9]),
                FRInicial = int.Parse(c[10]),
                FRFinal = int.Parse(c[11]),
                TC = float.Parse(c[12], CultureInfo.InvariantCulture),
                BP = c[13]
            };
            // The first empty step cell ends the exercise.
            for (int i = FirstStepColumn; i < c.Length && c[i].Trim() != ""; i++)
            {
                UT6Data.Paso paso = new UT6Data.Paso();
                foreach (string id in c[i].Split(','))
                    paso.idsInteracciones.Add(int.Parse(id));
                e.pasos.Add(paso);
            }
            data.Ejercicios.Add(e.id, e);
        }

        foreach (string[] c in Rows(interacciones.text))
        {
            UT6Data.Interaccion interaccion = new UT6Data.Interaccion
            {
                id = int.Parse(c[0]),
                descripcion = Localized(c[1]),
                nota = float.Parse(c[2], CultureInfo.InvariantCulture),
                rol = c[3]
            };
            data.Interacciones.Add(interaccion.id, interaccion);

            // A title and options make the row a panel interaction; a trailing '*' marks a correct option.
            if (c.Length > 5 && c[5].Trim() != "")
            {
                PanelData panel = new PanelData { title = Localized(c[4]) };
                foreach (string option in c[5].Split('|'))
                {
                    bool correct = option.EndsWith("*");
                    panel.options.Add(new PanelData.Option { optionText = Localized(correct ? option.Substring(0, option.Length - 1) : option), isCorrect = correct });
                }
                data.panelData.Add(interaccion.id, panel);
            }
        }

        return data;
    }

    static IEnumerable<string[]> Rows(string table)
    {
        string[] lines = table.Replace("\r", "").Split('\n');
        for (int i = 1; i < lines.Length; i++)
            if (lines[i].Trim() != "")
                yield return lines[i].Split('\t');
    }

    static string Localized(string text)
    {
        string translation = LocalizationManager.GetTranslation(text.Trim());
        return string.IsNullOrEmpty(translation) ? text.Trim() : translation;
    }
}
