/*
 * Drives an outline material on this object's renderer: selection and hover set the shader's
 * outline colour and size, then enable the renderer, while hiding disables the renderer rather
 * than changing the material. Awake caches the material and starts hidden.
 */
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
    private Color _selectedColor = new Color32(255, 182, 40, 255);
    private Color _hoveredColor = new Color32(255, 128, 43, 255);

    private MeshRenderer _meshRenderer;
    private SkinnedMeshRenderer _skinnedMeshRenderer;
    private Material _material;

    private GameObject _parentObject;

    public GameObject ParentObject { get => _parentObject; set => _parentObject = value; }

    void Awake()
    {
        _meshRenderer = GetComponent<MeshRenderer>();
        _skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        // cache material
        _material = _skinnedMeshRenderer == null ? _meshRenderer.GetComponent<Renderer>().material : _skinnedMeshRenderer.GetComponent<Renderer>().material;

        // hide material by default
        HideMaterial();

        // Requires a parent transform; its GameObject is stored for the property.
        _parentObject = this.gameObject.transform.parent.gameObject;
    }

    public void ShowSelection()
    {
        _material.SetColor("_outlineColor", _selectedColor);
        _material.SetFloat("_outlineSize", 1.05f);
        ShowMaterial();
    }

    public void ShowHighlight()
    {
        // Hover uses a larger outline than selection, 1.1 against 1.05.
        _material.SetColor("_outlineColor", _hoveredColor);
        _material.SetFloat("_outlineSize", 1.1f);
        ShowMaterial();
    }

    public void HideMaterial()
    {
        if (_meshRenderer)
        {
            _meshRenderer.enabled = false;
        }
        if (_skinnedMeshRenderer)
        {
            _skinnedMeshRenderer.enabled = false;
        }
    }

    public void ShowMaterial()
    {
        if (_meshRenderer)
        {
            _meshRenderer.enabled = true;
        }
        if (_skinnedMeshRenderer)
        {
            _skinnedMeshRenderer.enabled = true;
        }
    }
}
