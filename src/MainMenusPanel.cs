/// <summary>
/// Base for main-menu panels: it holds the canvas controller reference, and each panel supplies its
/// own Init.
/// </summary>
public abstract class MainMenusPanel : UnityEngine.MonoBehaviour
{
    public MainMenuCanvasController mmcc;

    abstract public void Init();

}
