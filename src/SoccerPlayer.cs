/*
 * Gives a field player one behaviour object chosen by its serialized role and forwards Unity
 * callbacks to it. Kicking and moving players build their state once in Awake, while wall players
 * build a fresh WallState and drop to height 0 on every enable. Collisions reach the state only
 * when _hasCollider is set, and SetUniform sets the first material's texture from the content
 * provider.
 */
using System;
using Assets.Content.Scripts.System;
using UnityEngine;

public class SoccerPlayer : MonoBehaviour
{
    [SerializeField]
    private SoccerPlayerRole _soccerPlayerRole;

    [SerializeField]
    private Renderer _renderer;

    [SerializeField]
    private Transform _soccerPlayerTransform;

    [SerializeField]
    private bool _hasCollider;

    private ISoccerPlayerState _currentState;

    #region Unity

    private void Awake()
    {
        if (_soccerPlayerRole == SoccerPlayerRole.Walling)
        {
            return;
        }

        InitializeCurrentState();

    }

    private void OnEnable()
    {
        if (_soccerPlayerRole != SoccerPlayerRole.Walling)
        {
            return;
        } 
        InitializeCurrentState();
        ResetTransform();
    }

    private void OnDestroy()
    {
       // DisableState lets the state remove its event subscriptions, such as MoveState's shot
       // handler.
       _currentState.DisableState();
    }

    #endregion

    #region UnityCallbackMethods

    private void ResetTransform()
    {
        _soccerPlayerTransform.position = new Vector3(_soccerPlayerTransform.position.x, 0, _soccerPlayerTransform.position.z);
    }

    private void InitializeCurrentState()
    {
        switch (_soccerPlayerRole)
        {
            case SoccerPlayerRole.Kicking:
                _currentState = new KickState();
                break;

            case SoccerPlayerRole.Moving:
                _currentState = new MoveState();
                break;

            case SoccerPlayerRole.Walling:
                _currentState = new WallState();
                break;

            default:
                // Any role other than the three cases throws here, and no state is created.
                throw new ArgumentOutOfRangeException();
        }

        _currentState.InitializeState(gameObject);
    }

    #endregion

    #region UnityCallbackMethods

    private void OnCollisionEnter(Collision other)
    {
        if (_hasCollider)
        {
            // Only WallState reacts here, by firing its reaction trigger.
            _currentState.OnCollision();
        }
    }

    #endregion

    #region UserInterfaceMethods

    public void SetUniform(TeamInstance teamType)
    {
        _renderer.materials[0].mainTexture = ApplicationController.Instance.ContentProvider.GetPlayerModelTexture(teamType);
    }

    #endregion
}
