/*
 * Base for menu panels that slide sideways. SlideLeft moves this panel to x 0 and pushes FromPanel
 * to -540, and SlideRight sends this panel to 540 and brings FromPanel back to 0. Each then calls
 * a hook that subclasses override to build or tear down their content.
 */
using DG.Tweening;
using UnityEngine;

public class PanelController : MonoBehaviour
{
    public PanelController FromPanel;
    private const float speed = 0.8f;
    
    public virtual void Start()
    {
    }

    public void Awake()
    {
        
    }

    public void SlideLeft()
    {
        transform.DOLocalMoveX(0,speed);
        FromPanel.transform.DOLocalMoveX(-540, speed);
        // The hook runs as soon as the 0.8s tweens start, not when they finish.
        OnSlidedLeft();
    }

    protected virtual void OnSlidedLeft()
    {
    }

    public void SlideRight()
    {
        transform.DOLocalMoveX(540,speed);
        FromPanel.transform.DOLocalMoveX(0,speed);
        OnSlidedRight();
    }

    protected virtual void OnSlidedRight()
    {
    }
}
