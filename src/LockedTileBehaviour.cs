/*
 * Shows a locked tile with its unlock requirement, optional normal and pressed sprites, and a
 * single replaceable click callback that HandleClick fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LockedTileBehaviour : MonoBehaviour
{
    [SerializeField]
    private Text requirement;
    [SerializeField]
    private Button button;
    [SerializeField]
    private Image image;

    UnityEvent OnClick;

    protected void Awake()
    {
        // OnClick exists only from Awake onward, so SetOnClick and HandleClick need Awake to have
        // run.
        OnClick = new UnityEvent();        
    }

    public void SetRequirement(uint requirement)
    {
        this.requirement.text = requirement.ToString();
    }

    public void SetRequirement(TrackPrice price)
    {
        this.requirement.text = price.ToString();
    }

    public void SetSprites(Sprite normal, Sprite pressed)
    {
        // If either sprite is missing, the tile keeps its current image and transition.
        if(null == normal || null == pressed)
        {
            return;
        }

        image.sprite = normal;

        // spriteState is a struct, so it is copied, changed and assigned back.
        SpriteState state = button.spriteState;
        state.pressedSprite = pressed;
        button.spriteState = state;
        button.transition = Selectable.Transition.SpriteSwap;
    }

    public void SetOnClick(UnityAction callback)
    {
        OnClick.RemoveAllListeners();
        OnClick.AddListener(callback);
    }

    public void HandleClick()
    {
        OnClick.Invoke();
    }
}
