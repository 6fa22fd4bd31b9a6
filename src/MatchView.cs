/*
 * Renders one match row for the group and play-off tables: team icons and upper-cased names, a
 * result icon per side, a mask over the losing side, and optional highlight backgrounds.
 * Initialize fills a row from a Match<TeamModel>, and Reset returns it to the blank look before
 * reuse. Colours and icons come from OldUIController.Instance, which must exist when these methods
 * run. Highlight state is not stored: a name counts as highlighted while its colour equals the
 * controller's highlight colour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MatchView : MonoBehaviour, IHighlightable
{
    [SerializeField] private Image _homeTeamIconHolder;
    [SerializeField] private Image _guestTeamIconHolder;

    [SerializeField] private Text _homeTeamNameHolder;
    [SerializeField] private Text _guestTeamNameHolder;

    [SerializeField] private Image _homeTeamScoreHolder;
    [SerializeField] private Image _guestTeamScoreHolder;

    [SerializeField] private Text _unplayedMatchLabelHolder;
    [SerializeField] private Text[] _completedMatchElements;

    [SerializeField] private Text _homeScoreHolder;
    [SerializeField] private Text _guestScoreHolder;

    [SerializeField] private GameObject _homeMatchResultMask;
    [SerializeField] private GameObject _guestMatchResultMask;

    [SerializeField] private GameObject _homeTeamHighlightedBackground;
    [SerializeField] private GameObject _guestTeamHighlightedBackground;

    //Initialization
    public void Initialize(Match<TeamModel> match, bool useShortNames)
    {
        var homeTeamName = useShortNames ? match.HomeTeam.ShortName : match.HomeTeam.Name;
        var guestTeamName = useShortNames ? match.GuestTeam.ShortName : match.GuestTeam.Name;

        SetHomeTeamIcon(OldUIController.Instance.GetTeamUiIconByCountry(match.HomeTeam.TeamType));
        SetHomeTeamName(homeTeamName);

        SetGuestTeamIcon(OldUIController.Instance.GetTeamUiIconByCountry(match.GuestTeam.TeamType));
        SetGuestTeamName(guestTeamName);

        // The score icons follow match.Result, so an unplayed match shows the default icon on both
        // sides; masks and the played/unplayed elements are left to SetMask and
        // SetMatchViewDependingOnResult.
        SetMatchResult(match.Result);
    }

    /// <summary>
    /// Clears what Initialize and the highlight methods set, including both masks and backgrounds,
    /// so a reused row shows nothing of its last match; the played/unplayed label state is not
    /// touched here.
    /// </summary>
    public void Reset()
    {
        SetHomeTeamIcon(OldUIController.Instance.DefaultMatchResultIcon);
        SetGuestTeamIcon(OldUIController.Instance.DefaultMatchResultIcon);
        SetMatchResult(MatchResult.None);
        SetHomeTeamName(string.Empty);
        SetGuestTeamName(string.Empty);
        SetMask(MatchResult.None);
        UnHighlight(0);
        UnHighlight(1);
        ResetBackgroundState();
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public void SetHomeTeamIcon(Sprite icon)
    {
        _homeTeamIconHolder.sprite = icon;
    }

    public void SetGuestTeamIcon(Sprite icon)
    {
        _guestTeamIconHolder.sprite = icon;
    }

    /// <summary>
    /// name must not be null, since it is upper-cased; Reset passes string.Empty to blank the
    /// field.
    /// </summary>
    public void SetHomeTeamName(string name)
    {
        _homeTeamNameHolder.text = name.ToUpper();
    }

    public void SetGuestTeamName(string name)
    {
        _guestTeamNameHolder.text = name.ToUpper();
    }

    public void SetHomeScore(int value)
    {
        _homeScoreHolder.text = value.ToString();
    }

    public void SetGuestScore(int value)
    {
        _guestScoreHolder.text = value.ToString();
    }

    /// <summary>
    /// None shows only the unplayed label; any other result hides it and shows every
    /// completed-match element.
    /// </summary>
    public void SetMatchViewDependingOnResult(MatchResult matchResult)
    {
        var isNotCompletedMatchState = matchResult == MatchResult.None;
        _unplayedMatchLabelHolder.gameObject.SetActive(isNotCompletedMatchState);
        for (var i = 0; i < _completedMatchElements.Length; i++)
        {
            _completedMatchElements[i].gameObject.SetActive(!isNotCompletedMatchState);
        }
    }

    /// <summary>
    /// Both names are reset first, so only the chosen name carries the highlight colour after the
    /// call; index 0 is home, any other index is guest.
    /// </summary>
    public void Highlight(int index)
    {
        if (index == 0)
        {
            ResetFieldsHighlightState();
            HighlightField(_homeTeamNameHolder);
        }
        else
        {
            ResetFieldsHighlightState();
            HighlightField(_guestTeamNameHolder);
        }
    }

    /// <summary>
    /// Works like Highlight for the background objects: both are cleared, then the chosen side's is
    /// shown if it is assigned.
    /// </summary>
    public void HighlightBackground(int index)
    {
        ResetBackgroundState();

        if (index == 0)
        {
            if (_homeTeamHighlightedBackground)
            {
                _homeTeamHighlightedBackground.SetActive(true);
            }
        }
        else
        {
            if (_guestTeamHighlightedBackground)
            {
                _guestTeamHighlightedBackground.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the default colour without checking, so it can run on a name that was never
    /// highlighted.
    /// </summary>
    public void UnHighlight(int index)
    {
        if (index == 0)
            UnHighlightField(_homeTeamNameHolder);
        else
            UnHighlightField(_guestTeamNameHolder);
    }

    private void ResetFieldsHighlightState()
    {
        ProcessFieldState(_homeTeamNameHolder);
        ProcessFieldState(_guestTeamNameHolder);
    }

    private void ResetBackgroundState()
    {
        ProccessBackground();
    }

    private void ProcessFieldState(Text field)
    {
        if (IsHighlighted(field))
        {
            UnHighlightField(field);
        }
    }

    private void ProccessBackground()
    {
        // Null checks let rows without a highlight background still be reset.
        if (_homeTeamHighlightedBackground && _homeTeamHighlightedBackground.activeSelf)
        {
            _homeTeamHighlightedBackground.SetActive(false);
        }
        if (_guestTeamHighlightedBackground && _guestTeamHighlightedBackground.activeSelf)
        {
            _guestTeamHighlightedBackground.SetActive(false);
        }
    }

    /// <summary>
    /// The colour test stands in for a stored flag: any field showing exactly HighlightColor counts
    /// as highlighted.
    /// </summary>
    private bool IsHighlighted(Graphic field)
    {
        return field.color == OldUIController.Instance.HighlightColor;
    }

    private void HighlightField(Text field)
    {
        field.color = OldUIController.Instance.HighlightColor;
    }

    private void UnHighlightField(Text field)
    {
        field.color = OldUIController.Instance.DefaultColor;
    }

    private void HighlightIcon(Image icon)
    {
        var scale = icon.rectTransform.localScale;
        var iconScaleFactor = OldUIController.Instance.HighlightIconScaleFactor;
        icon.rectTransform.localScale = new Vector3(scale.x * iconScaleFactor, scale.y * iconScaleFactor);
    }

    /// <summary>
    /// Icons are set from the home side's view: Won gives home the victory icon and guest the
    /// defeat icon, and any value other than None, Won or Draw falls through to the Lose mapping
    /// with the icons swapped.
    /// </summary>
    public void SetMatchResult(MatchResult matchResult)
    {
        if (matchResult == MatchResult.None)
        {
            _homeTeamScoreHolder.sprite = GetScoreIcon(MatchResult.None);
            _guestTeamScoreHolder.sprite = GetScoreIcon(MatchResult.None);

            return;
        }

        if (matchResult == MatchResult.Won)
        {
            _homeTeamScoreHolder.sprite = GetScoreIcon(MatchResult.Won);
            _guestTeamScoreHolder.sprite = GetScoreIcon(MatchResult.Lose);

            return;
        }

        if (matchResult == MatchResult.Draw)
        {
            _homeTeamScoreHolder.sprite = GetScoreIcon(MatchResult.Draw);
            _guestTeamScoreHolder.sprite = GetScoreIcon(MatchResult.Draw);

            return;
        }

        _homeTeamScoreHolder.sprite = GetScoreIcon(MatchResult.Lose);
        _guestTeamScoreHolder.sprite = GetScoreIcon(MatchResult.Won);
    }

    /// <summary>
    /// Only the losing side is masked; Draw changes nothing, and None hides both. A mask set by Won
    /// or Lose stays on until a call with None, which Reset makes before the row shows another
    /// result. If either mask is unassigned, the method does nothing.
    /// </summary>
    public void SetMask(MatchResult matchResult)
    {
        if (!_homeMatchResultMask || !_guestMatchResultMask)
        {
            return;
        }

        if (matchResult == MatchResult.Won)
        {
            _guestMatchResultMask.SetActive(true);
        }

        if (matchResult == MatchResult.Lose)
        {
            _homeMatchResultMask.SetActive(true);
        }

        if (matchResult == MatchResult.None)
        {
            _guestMatchResultMask.SetActive(false);
            _homeMatchResultMask.SetActive(false);
        }
    }


    /// <summary>
    /// Maps a result to its sprite on OldUIController.Instance; an undefined enum value throws.
    /// </summary>
    private Sprite GetScoreIcon(MatchResult matchResult)
    {
        switch (matchResult)
        {
            case MatchResult.Won:
                return OldUIController.Instance.VictoryMatchResultIcon;
            case MatchResult.Draw:
                return OldUIController.Instance.DrawMatchResultIcon;
            case MatchResult.Lose:
                return OldUIController.Instance.DefeatMatchResultIcon;
            case MatchResult.None:
                return OldUIController.Instance.DefaultMatchResultIcon;
            default:
                throw new ArgumentOutOfRangeException("matchResult", matchResult, null);
        }
    }
}
