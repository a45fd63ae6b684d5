/*
 * A world-space notice that shows a localized resolution message and the player's role. It turns
 * to face the main camera every frame, then fades out after five seconds and destroys itself.
 * Activate starts both coroutines and needs a main camera to exist; Close destroys the notice at
 * once.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResolvedPanelController : MonoBehaviour
{
    public Localize resolvedTxt;
    public Localize rolTxt;
    public CanvasGroup cnvGroup;
    private string rol;
    private Transform cam;
    private Coroutine coroutine;


    private Vector3 lookPos;

    private Quaternion lookRot;

    private Quaternion rotation;
    private float eulerY;

    public void Activate(string ID, TORVAVOPlayerManager.PlayerRol playerRol)
    {
        rol = playerRol.ToString();
        cam = Camera.main.transform;
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(resolvedTxt, TORVAVOLocalizationManager.localizationTables.Interacciones, ID);
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(rolTxt, TORVAVOLocalizationManager.localizationTables.Global, rol);
        // The facing coroutine's handle is kept so that SmoothOff can stop it.
        coroutine = StartCoroutine(LookToPlayer());
        StartCoroutine(SmoothOff());
    }

    public void Deactivate()
    {
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    IEnumerator LookToPlayer()
    {
        while (true)
        {
            yield return null;

            lookPos = cam.position - transform.position;
            lookRot = Quaternion.LookRotation(lookPos, Vector3.up);
            eulerY = lookRot.eulerAngles.y;
            // Only the yaw is kept so the panel stays upright; a camera lying straight along +x
            // gives a yaw of 90 degrees.
            rotation = Quaternion.Euler(0f, eulerY, 0f);
            transform.rotation = rotation;
        }
    }

    IEnumerator SmoothOff()
    {
        yield return new WaitForSeconds(5);
        while (cnvGroup.alpha > 0.01f)
        {
            // Each frame keeps about 1 - 3*deltaTime of the alpha. At 60 fps that is 95%, so
            // dropping from 1 to below 0.01 takes about 90 frames, or roughly 1.5 seconds.
            cnvGroup.alpha = Mathf.Lerp(cnvGroup.alpha, 0, Time.deltaTime * 3);
            yield return null;
        }
        if (coroutine != null) { StopCoroutine(coroutine); }
        Destroy(gameObject);
    }
}
