/*
 * Shows one row of the league table: position, icon, upper-cased name, matches, wins, draws,
 * losses and points, each in its own UI element. Highlighting changes only the name text, using
 * the colour and font size delta from OldUIController.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TeamInLeageTableView : MonoBehaviour, IHighlightable
{
    [SerializeField]
    private Text _positionHolder;
    [SerializeField]
    private Image _iconHolder;
    [SerializeField]
    private Text _nameHolder;
    [SerializeField]
    private Text _matchesHolder;
    [SerializeField]
    private Text _winsHolder;
    [SerializeField]
    private Text _drawsHolder;
    [SerializeField]
    private Text _losesHolder;
    [SerializeField]
    private Text _pointsHolder;

    public bool IsHighlighted { get; set; }

    public void SetPosition(int position)
    {
        _positionHolder.text = position.ToString();
    }
    public void SetIcon(Sprite icon)
    {
        _iconHolder.sprite = icon;
    }
    public void SetName(string name)
    {
        _nameHolder.text = name.ToUpper();
    }
    public void SetMatches(int matches)
    {
        _matchesHolder.text = matches.ToString();
    }
    public void SetWins(int wins)
    {
        _winsHolder.text = wins.ToString();
    }
    public void SetDraws(int draws)
    {
        _drawsHolder.text = draws.ToString();
    }
    public void SetLoses(int loses)
    {
        _losesHolder.text = loses.ToString();
    }
    public void SetPoints(int points)
    {
        _pointsHolder.text = points.ToString();
    }

    /// <summary>
    /// The index argument is not read. The IsHighlighted guard stops a repeated call from enlarging
    /// the font again, since each pass adds HighlightFontSizeDelta.
    /// </summary>
    public void Highlight(int index)
    {
        if (IsHighlighted)
            return;

        HighlightField(_nameHolder);

        IsHighlighted = true;
    }
    /// <summary>
    /// Subtracts the delta on every call without checking IsHighlighted. LeageView calls it only on
    /// highlighted rows, which keeps the font size balanced.
    /// </summary>
    public void UnHighlight(int index)
    {
        UnHighlightField(_nameHolder);

        IsHighlighted = false;
    }

    private void HighlightField(Text field)
    {
        field.color = OldUIController.Instance.HighlightColor;
        field.fontSize += OldUIController.Instance.HighlightFontSizeDelta;
    }
    private void UnHighlightField(Text field)
    {
        field.color = OldUIController.Instance.DefaultColor;
        field.fontSize -= OldUIController.Instance.HighlightFontSizeDelta;
    }

    private void HighlightIcon(Image icon)
    {
        var currentScale = icon.rectTransform.localScale;
        var scaleFactor = OldUIController.Instance.HighlightIconScaleFactor;
        icon.rectTransform.localScale = new Vector3(currentScale.x * scaleFactor, currentScale.y * scaleFactor);
    }
    private void UnHighlightIcon(Image icon)
    {
        icon.rectTransform.localScale = new Vector3(1, 1);
    }
}
