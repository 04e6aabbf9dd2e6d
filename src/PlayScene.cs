using UnityEngine;

/// <summary>
/// The scene's canvas: the panels that other scripts reach, and the parent of UI effects.
/// </summary>
public class PlayScene : MonoBehaviour
{
    public static PlayScene Instance;

    public PanelMainMenu panelMainMenu;

    public PanelShop panelShop;

    public PanelContinue panelContinue;

    public PanelStarterPack panelOffer;

    public GameObject buttonOffer;

    private void Awake()
    {
        Instance = this;
    }
}
