/*
 * Abstract base for scene controllers: subclasses implement a plain Init and an Init that opens a
 * panel given by an enum index.
 */
using UnityEngine;

public abstract class SceneGeneralController : MonoBehaviour
{
    public abstract void Init();

    public abstract void InitInCertainPanel(int panelEnumIndex);
}
