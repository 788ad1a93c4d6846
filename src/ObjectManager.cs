using UnityEngine;

public class ObjectManager: MonoBehaviour
{
    private HighlightableObject highlightableObject;
    // Start is called before the first frame update
    void Start()
    {
    }

    public virtual void SetSelected()
    {
    }

    public virtual void ClearSelection()
    {
    }
}
