/*
 * Draws a moving heart trace on a LineRenderer. Update advances a beat phase from 0 to 1 at
 * frecuencia beats per minute and samples the current AnimationCurve into posicionActual.y.
 * CardiogramaLineaTiempo sweeps the line's points one by one, writing that sample into each, so
 * the trace is redrawn every tiempoLinea seconds. RandomizadorCurvas jitters the amplitude,
 * inicioCurva fires at each new beat, and NextCurva cycles through the curves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(LineRenderer))]
public class CardiogramaController : MonoBehaviour
{
    [Range(0, 300)]
    public float frecuencia;
    public int puntosLinea;
    public int canvasSize;
    [Range(-1000, 1000)]
    public float multiplicadorCurva;
    [Range(0, 10)]
    public float tiempoLinea;

    Vector3[] posicionPunto;
    float espacioTiempo;
    protected Vector3 posicionActual;
    LineRenderer linea;

    protected int curvaActual;
    public AnimationCurve[] curvaCardio;

    [Range(0,1)]
    public float randomize;
    float randomizeActual;

    protected float timeActual;

    public CardiogramaInicioCurvaEvent inicioCurva = new CardiogramaInicioCurvaEvent();
    void Awake()
    {
        linea = GetComponent<LineRenderer>();

        linea.positionCount = puntosLinea;
        linea.useWorldSpace = false;
        posicionPunto = new Vector3[puntosLinea];

        linea.material = new Material(Shader.Find("Sprites/Default"));

        // Spacing between points: canvasSize 100 and puntosLinea 50 give 2 units, so the points
        // sit at x = 0, -2, …, -98.
        espacioTiempo = (float)canvasSize / puntosLinea;

        for (int i = 0; i < puntosLinea; i++)
        {
            posicionPunto[i] = new Vector3(posicionActual.x, 0, 0);
            posicionActual.x -= espacioTiempo;
        }

        linea.SetPositions(posicionPunto);
    }

    private void Start()
    {
        StartCoroutine(CardiogramaLineaTiempo());
        StartCoroutine(RandomizadorCurvas());
    }

    IEnumerator CardiogramaLineaTiempo()
    {
        while (true)
        {
            for (int i = 0; i < puntosLinea; i++)
            {
                if(frecuencia != 0)
                {
                    linea.SetPosition(i, new Vector3(linea.GetPosition(i).x, posicionActual.y * multiplicadorCurva * randomizeActual, linea.GetPosition(i).z));
                } else
                {
                    linea.SetPosition(i, new Vector3(linea.GetPosition(i).x, 0, linea.GetPosition(i).z));
                }
                // Waits per point in unscaled time, for example 2 s over 50 points is 0.04 s each,
                // while Update's phase uses scaled time.
                yield return new WaitForSecondsRealtime(tiempoLinea / puntosLinea);
            }
        }
    }

    public void Update()
    {
        // At 60 bpm the phase gains 1 per second. Subtracting 1 rather than zeroing keeps the
        // leftover, so beats don't drift.
        timeActual += Time.deltaTime * (frecuencia / 60f);

        if(timeActual > 1)
        {
            timeActual -= 1;

            inicioCurva.Invoke();
        }

        posicionActual.y = curvaCardio[curvaActual].Evaluate(timeActual);
    }

    public void NextCurva()
    {
        if (curvaActual < curvaCardio.Length - 1)
        {
            curvaActual += 1;
        }
        else
        {
            curvaActual = 0;
        }
    }

    IEnumerator RandomizadorCurvas()
    {
        while (true)
        {
            // A randomize of 0.2 gives an amplitude factor between 0.8 and 1.2, held for a random
            // 0 to 1 second.
            randomizeActual = 1 + Random.Range(-randomize, randomize);
            yield return new WaitForSecondsRealtime(Random.Range(0f, 1f));
        }
    }
}

[System.Serializable]
public class CardiogramaInicioCurvaEvent : UnityEvent { }
