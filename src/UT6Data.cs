/*
 * Stores exercise definitions, interactions and panel data in dictionaries keyed by integer id. An
 * exercise holds its starting vital signs and an ordered list of steps, and each step lists
 * interaction ids that act as keys into the interaction dictionaries. Each interaction carries a
 * grade weight and an underscore-separated role string.
 */
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UT6Data
{
    public Dictionary<int,Ejercicio> Ejercicios  = new Dictionary<int, Ejercicio>();

    public Dictionary<int,Interaccion> Interacciones = new Dictionary<int, Interaccion>();
    public Dictionary<int, PanelData> panelData = new Dictionary<int, PanelData>();

    public class Ejercicio{
        public int id;
        public string descripcion;
        public Genero genero;
        public Vestidura vestiduraInicial;
        public float SPO2Inicial;
        public float SPO2Final;
        public bool pulsioximetroInicio;
        public bool monitorInicio;
        public int FCInicial;
        public int FCFinal;
        public int FRInicial;
        public int FRFinal;
        public float TC;
        public string BP;
        /// <summary>
        /// Steps run in list order, and the controller indexes them by its current step number.
        /// </summary>
        public List<Paso> pasos = new List<Paso>();
    }

    public class Paso{
        /// <summary>
        /// Each id must be a key of the registered interactions, or starting the step throws
        /// KeyNotFoundException.
        /// </summary>
        public List<int> idsInteracciones = new List<int>();
    }

    public class Interaccion{
        public int id;
        public string descripcion;
        /// <summary>
        /// Relative weight: a role's grades are rescaled so that their total maps to 10.
        /// </summary>
        public float nota;
        /////! [TRADUCCION DE ROL]
        ///! ROLES -> 0=>Todos, 1=> enfermero, 2=>medico simulado, 3=>monitor simuladores
        /// EN ALGUNOS CASOS 4=> MONITOR
        ///! SI ES UNA INTERACCION PARA VARIOS ROLES -> 1_2_3
        public string rol;
    }

    public enum Genero
    {
        Mujer,
        Hombre,
        Chico,
        Chica,
        ChicaInfante,
        ChicoInfante
    }


    public enum Posicion{
        Supino,
        SemiFowler,
        Fowler,
        FowlerAlto
    }

    public enum Vestidura{
        Completo,
        TorsoDescubierto
    }

}
