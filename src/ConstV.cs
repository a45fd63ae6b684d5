/*
 * A folder name and two tab-separated table file names, held in settable static fields.
 */
using UnityEngine;

public static class ConstV
{
    public static string tableFolderPath = "Tablas/";
    public static string tableEjercicios = "Ejercicios UT 7 - Ejercicios-Pasos.tsv";
    public static string tableInteracciones = "Ejercicios UT 7 - Interacciones.tsv";
}
