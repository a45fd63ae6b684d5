/*
 * Drives a patient vital-signs monitor for one exercise. InitialSetup stores the exercise and
 * decides whether the monitor starts on. EncenderMonitor shows the UI and pushes the starting
 * values, and SetFinalVitalConstantsValue later swaps in the final ones. Each setter writes a
 * waveform controller's frecuencia and the matching label, so InitialSetup must run before any
 * method that reads currentEj.
 */
using System;
using TMPro;
using UnityEngine;

public class MonitorController : MonoBehaviour
{
    public CardiogramaController FCC;
    public TextMeshProUGUI FCValue;
    public CardiogramaController BPC;
    public TextMeshProUGUI BPValue;
    public CardiogramaController SPO2C;
    public TextMeshProUGUI SPO2Value;
    public CardiogramaController FRC;
    public TextMeshProUGUI FRValue;
    public TextMeshProUGUI TCValue;
    public GameObject UI;
    public PropGroupController pulsioximetroGP;
    public GameObject cablePulsioximetro;
    private UT6Data.Ejercicio currentEj;

    public void InitialSetup(UT6Data.Ejercicio ej)
    {
        currentEj = ej;
        var isPulsioximetroInicialmenteEncendido = currentEj.pulsioximetroInicio;
        // When the pulse oximeter starts on, its prop group and cable are hidden and the monitor
        // is switched on at once; otherwise both stay visible and the monitor stays off.
        pulsioximetroGP.gameObject.SetActive(!isPulsioximetroInicialmenteEncendido);
        cablePulsioximetro.SetActive(!isPulsioximetroInicialmenteEncendido);
        if (isPulsioximetroInicialmenteEncendido)
        {
            EncenderMonitor();
        }

    }

    public void SetearConstantesVitalesIniciales()
    {
        SetFC(currentEj.FCInicial);
        SetBP(currentEj.BP);
        SetSPO2(currentEj.SPO2Inicial);
        SetFR(currentEj.FRInicial);
        SetTC(currentEj.TC);


    }


    public void EncenderMonitor()
    {
        UI.SetActive(true);
        SetearConstantesVitalesIniciales();

    }

    public void SetFC(float frecuency)
    {
        FCC.frecuencia = frecuency;
        FCValue.text = frecuency.ToString();
    }

    public void SetBP(string bloodPressure)
    {
        // Only the part before the first '/' drives the waveform: "120/80" sends 120 while the
        // label shows "120/80". float.Parse throws FormatException if that part is not a number.
        var bpValueToSend = bloodPressure.Split('/')[0];
        BPC.frecuencia = float.Parse(bpValueToSend);
        BPValue.text = bloodPressure;
    }

    public void SetSPO2(float saturation)
    {
        SPO2C.frecuencia = saturation;
        SPO2Value.text = saturation.ToString();
    }

    public void SetFR(float frecuency)
    {
        FRC.frecuencia = frecuency;
        FRValue.text = frecuency.ToString();
    }

    public void SetTC(float value)
    {
        TCValue.text = value.ToString();
    }

    /// <summary>
    /// Only SpO2, FC and FR change; blood pressure and temperature keep their earlier values.
    /// </summary>
    public void SetFinalVitalConstantsValue()
    {
        SetSPO2(currentEj.SPO2Final);
        SetFC(currentEj.FCFinal);
        SetFR(currentEj.FRFinal);
    }
}
