/*
 * Tracks open UI panels in four stacks held by one shared instance: general pop-ups, pop-ups shown
 * over a dark overlay, full-screen panels and half-screen panels. Pushing onto the full or half
 * stack hides the panel currently on top, and popping shows the one now on top. The overlay stack
 * drives ShowBlackMask, which works on the Image at Layer_Root/Layer_Dynamic under the context
 * view. It shows that image on every push and fades or disables it once the stack is empty.
 * ClearPancelStack empties all four stacks without touching any panel or the overlay.
 */
using System;
using UnityEngine;
using Gaple;
using System.Collections.Generic;
using DG.Tweening;

public class PanelStackSingleton
{
    private static readonly PanelStackSingleton _instance = new PanelStackSingleton();
    public Stack<GameObject> stackPanel = new Stack<GameObject>();
    public Stack<GameObject> stackPanelWithBlack = new Stack<GameObject>();
    private Stack<GameObject> stackFullPanel = new Stack<GameObject>();
    private Stack<GameObject> stackHalfPanel = new Stack<GameObject>();


    private PanelStackSingleton() { }

    public static PanelStackSingleton Instance
    {
        get
        {
            return _instance;
        }
    }

    //Only used by the general pop-up window
    public void PushPanel(GameObject goPanel)
    {
        if(null != goPanel)
        {
            // Duplicates are ignored: a panel already anywhere in the stack is not pushed again.
            GameObject[] stackPanels = stackPanel.ToArray();
            if(stackPanels.Length > 0)
            {
                foreach(GameObject temp in stackPanels)
                {
                    if(temp == goPanel)
                    {
                        return;
                    }
                }
            }
            stackPanel.Push(goPanel);
        }
    }

    public void PopPanel(GameObject goPanel)
    {
        if(stackPanel.Count > 0)
        {
            // ToArray lists the stack from top to bottom. Destroyed entries at the top are popped,
            // then the first live entry is popped only if it is goPanel. For example, with [null,
            // A, B] and goPanel A, both null and A go; with goPanel B only the null goes.
            GameObject[] stackPanels = stackPanel.ToArray();
            foreach(GameObject temp in stackPanels)
            {
                if(null == temp)
                {
                    stackPanel.Pop();
                    continue;
                }
                if (temp == goPanel)
                {
                    stackPanel.Pop();
                    break;
                }
                else
                    break;
            }
        }
    }

    public GameObject GetStackTop()
    {
        if(stackPanel.Count > 0)
        {
            GameObject top = stackPanel.Peek();
            if(null != top)
            {
                return top;
            }
        }
        return null;
    }

    public void PushPanelWithBlackMask(GameObject goPanel)
    {
        // Unlike PushPanel, this allows duplicates and shows the overlay on every push.
        if(null != goPanel)
        {
            ShowBlackMask(true);
            stackPanelWithBlack.Push(goPanel);
        }
    }

    //Determine whether this pop-up is the pop-up controlled by the black-out system
    public bool isExistCurPrefabName(string prefabName)
    {
        // Matches by exact, case-sensitive name, and the entry must also have isHasBlackMask set;
        // a name match without the flag returns false.
        for(int i = 0;i < PrefabWithBlackMaskDictionnary.Instance.prefabNamelist.Count;i++)
        {
            if(prefabName.Equals(PrefabWithBlackMaskDictionnary.Instance.prefabNamelist[i].name)
                && PrefabWithBlackMaskDictionnary.Instance.prefabNamelist[i].isHasBlackMask == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes out the matching panel's top-most entry wherever it sits, and every destroyed entry;
    /// the others keep their order. The overlay is hidden once the stack is empty, or straight away
    /// if it already was.
    /// </summary>
    public void PopPanelWithBlackMask(GameObject goPanel)
    {
        //Judging whether there is an in-out animation
        bool isHasOutAni = _judgeHasOutAni(goPanel);
        if (stackPanelWithBlack.Count > 0)
        {
            // Rebuilt by walking the top-first array from its end, so the pushes restore the
            // original order. For example, removing B from [C, B, A] pushes A then C, leaving C on
            // top.
            GameObject[] listPanel = stackPanelWithBlack.ToArray();
            int matchIdx = System.Array.IndexOf(listPanel, goPanel);
            stackPanelWithBlack.Clear();
            for (int i = listPanel.Length - 1; i >= 0; i--)
            {
                if (i != matchIdx && null != listPanel[i])
                {
                    stackPanelWithBlack.Push(listPanel[i]);
                }
            }
            _checkCount(isHasOutAni);
        }
        else
        {
            ShowBlackMask(false, isHasOutAni);
        }
    }

    /// <summary>
    /// True only when the panel has an Animation component holding a clip named
    /// PopupWindow_Appear_Close; the result decides whether the overlay fades out or is switched
    /// off at once.
    /// </summary>
    private bool _judgeHasOutAni(GameObject goPanel)
    {
        if (null == goPanel)
            return false;
        Animation ani = goPanel.GetComponent<Animation>();
        if (null == ani)
        {
            return false;
        }

        AnimationClip clip = ani.GetClip("PopupWindow_Appear_Close");
        if (null == clip)
        {
            return false;
        }
        return true;
    }

    private void _checkCount(bool isHasOutAni = true)
    {
        if (stackPanelWithBlack.Count == 0)
        {
            ShowBlackMask(false, isHasOutAni);
        }
    }

    //Controls the appearance and disappearance of a black mask based on whether the current pop-up window has an animation
    public void ShowBlackMask(bool isShow, bool isHasOutAni = true)
    {
        GameObject goContextView = LoadResourcePrefabHelper.Instance().goContextView;
        if (null == goContextView)
            return;
        Transform tfBlack = goContextView.transform.Find("Layer_Root/Layer_Dynamic");
        if (null == tfBlack)
            return;
        UnityEngine.UI.Image img = tfBlack.gameObject.GetComponent<UnityEngine.UI.Image>();
        if (null == img)
            return;

        if (isShow == true)
        {
            // A zero-length fade sets alpha to 200/255, and the image is enabled in the tween's
            // completion callback rather than immediately.
            img.DOFade(200f/255f, 0).onComplete = () =>
            {
                img.enabled = true;
            };
        }
        else if (isHasOutAni == false)
        {
           
            // Without a closing animation the overlay is switched off at once, with no fade.
            img.enabled = false;
        }
        else
        {

            // Waits 0.05 s and then fades over 0.2 s, but only if the overlay stack is still
            // empty, so a panel pushed during that pause keeps the overlay visible.
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.05f).AppendCallback(() =>
            {
                if (stackPanelWithBlack.Count == 0)
                {
                    img.DOFade(0, 0.2f).SetEase(Ease.InQuad).onComplete = () =>
                    {
                        img.enabled = false;
                    };
                }
            });
        }

    }



    public void PushFullPanelToStack(GameObject goCurPanel)
    {
        // The current top is hidden before the new panel is pushed; a null goCurPanel still hides
        // it but pushes nothing.
        _showStackTopObj(stackFullPanel,false);
        if(null != goCurPanel)
        {
            stackFullPanel.Push(goCurPanel);
        }
    }

    public void PopFullPanelFromStack(GameObject goCurPanel)
    {
        // The bottom full panel is never popped: with one entry left, nothing happens.
        if(stackFullPanel.Count > 1)
        {
            
            stackFullPanel.Pop();
            _showStackTopObj(stackFullPanel,true);
        }
    }

    public void PushHalfPanelToStack(GameObject goCurPanel)
    {
        _showStackTopObj(stackHalfPanel,false);
        if(null != goCurPanel)
        {
            stackHalfPanel.Push(goCurPanel);
        }
    }

    public void PopHalfPanelFromStack(GameObject goCurPanel)
    {
        // Half panels can be popped down to an empty stack, unlike full panels.
        if (stackHalfPanel.Count > 0)
        {
            
            stackHalfPanel.Pop();
            _showStackTopObj(stackHalfPanel, true);
        }
    }

    public void _showStackTopObj(Stack<GameObject>stack,bool bShow)
    {
        // Does nothing for an empty stack or a destroyed top entry.
        if (stack.Count <= 0)
            return;
        GameObject topObj = stack.Peek();
        if (null == topObj)
            return;
        topObj.SetActive(bShow);
    }
    
    /// <summary>
    /// Only the stacks are emptied; panels keep their active state and the overlay is unchanged.
    /// </summary>
    public void ClearPancelStack()
    {
        stackPanel.Clear();
        stackPanelWithBlack.Clear();
        stackFullPanel.Clear();
        stackHalfPanel.Clear();
    }
}
