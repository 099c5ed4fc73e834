/*
 * Pool of combo-counter labels built on Pool, whose Elements and GetNextElement supply the
 * objects. Its second constructor gives every element the same depth limit through SetZOrig. The
 * other methods forward pause, resume and hide to each element's ComboGUI.
 */
using UnityEngine;

public class ComboPool : Pool 
{
    public ComboPool(GameObject oToClone, int iSize): base(oToClone, iSize){}
    public ComboPool(GameObject oToClone, int iSize, bool bSetActive, float zOrig): base(oToClone, iSize, bSetActive)
    {
        foreach (GameObject comboElem in Elements)
        {
            comboElem.GetComponent<ComboGUI>().SetZOrig(zOrig);    
        }
    }

    public void SetupNextElement(GameObject oEnemy, int iComboCounter)
    {
        GameObject oElement = GetNextElement();
        ComboGUI combo = oElement.GetComponent<ComboGUI>();
        // The element is activated before Setup, because Setup starts tweens and sounds on it.
        oElement.SetActive(true);
        combo.Setup(oEnemy, iComboCounter);
    }

    public void PauseElements()
    {
        foreach (GameObject comboElem in Elements)
        {
            comboElem.GetComponent<ComboGUI>().PauseMatch();
        }
    }

    public void UnpauseElements()
    {
        foreach (GameObject comboElem in Elements)
        {
            comboElem.GetComponent<ComboGUI>().UnpauseMatch();    
        }
    }

    public void HidePool()
    {
        foreach (GameObject comboElem in Elements)
        {
            comboElem.GetComponent<ComboGUI>().ExternalHide();    
        }
    }

}
