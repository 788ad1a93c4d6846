/*
 * Jumps a content panel so the chosen title sits where the first title sat at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class WikiPanel : MonoBehaviour
{
    [SerializeField]
    private RectTransform _contentPanel;
    [SerializeField]
    private List<RectTransform> _contentTitles;

    private Vector2 _targetPos;
    private float _offset;

    private void Start()
    {
        _targetPos = _contentPanel.anchoredPosition;
        _offset = _contentTitles[0].anchoredPosition.y;
    }

    public void JumpToPosition(int index)
    {
        float titleHeight = _contentTitles[_contentTitles.Count - 1].sizeDelta.y;

        // A first title at y -20 and a chosen title at -520 give y = 520 - 20 = 500. This is
        // clamped to 0 through content height minus the last title's height.
        _targetPos.y = -_contentTitles[index].anchoredPosition.y + _offset;
        _targetPos.y = Mathf.Clamp(_targetPos.y, 0f, _contentPanel.sizeDelta.y - titleHeight);

        _contentPanel.anchoredPosition = _targetPos;
    }
}
