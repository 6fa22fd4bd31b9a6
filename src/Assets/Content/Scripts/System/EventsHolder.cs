using Assets.Content.Scripts.Core;
using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.System.ServerProvider;
using System;
using UnityEngine;

namespace Assets.Content.Scripts.System
{
    /// <summary>
    /// Central event hub. Each Invoke method raises its event synchronously on the caller's thread;
    /// with no subscribers it does nothing.
    /// </summary>
    public class EventsHolder : Singleton<EventsHolder>
    {
        /// <summary>
        /// Handlers run in the order they subscribed. An exception in one handler stops the rest
        /// from running.
        /// </summary>
        public event Action OnShootStarted;
        public void InvokeShoot() => OnShootStarted?.Invoke();

        public event Action<PawnMoveDirection> OnGoalkeeperInputReceived;
        public void InvokeGoalkeeperInput(PawnMoveDirection direction) => OnGoalkeeperInputReceived?.Invoke(direction);

        public event Action OnForwardInputReceived;
        public void InvokeForwardInput() => OnForwardInputReceived?.Invoke();

        public event Action OnAITurnStarted;
        public void InvokeAITurn() => OnAITurnStarted?.Invoke();

        public event Action SetOfflineEvent;
        public void SetOffline() => SetOfflineEvent?.Invoke();

        /// <summary>
        /// Carries only an error id; receivers decide what each id means.
        /// </summary>
        public event Action<int> ServerErrorEvent;
        public void ServerError(int errorId) => ServerErrorEvent?.Invoke(errorId);

        public event Action<DownloadStatus> ServerDownloadStatusEvent;
        public void ServerDownloadStatus(DownloadStatus downloadStatus) => ServerDownloadStatusEvent?.Invoke(downloadStatus);

        /// <summary>
        /// ApplicationController reacts only to ServerDataUpdateStatus.Initialize.
        /// </summary>
        public event Action<ServerDataUpdateStatus> UpdateServerDataEvent;
        public void UpdateServerData(ServerDataUpdateStatus status) => UpdateServerDataEvent?.Invoke(status);

        /// <summary>
        /// ApplicationController subscribes before starting the server provider, so raising this
        /// during its Initialize is still handled.
        /// </summary>
        public event Action ServerProviderInitializeCompliteEvent;
        public void ServerProviderInitializeComplite() => ServerProviderInitializeCompliteEvent?.Invoke();

        public event Action<ServerProviderResponseStatus> AddNewIdResponseEvent;
        public void AddNewIdResponse(ServerProviderResponseStatus status) => AddNewIdResponseEvent?.Invoke(status);
        public event Action<ServerProviderResponseStatus> ChangeCountryResponseEvent;
        public void ChangeCountryResponse(ServerProviderResponseStatus status) => ChangeCountryResponseEvent?.Invoke(status);
        public event Action<ServerProviderResponseStatus> SetRankingsResponseEvent;
        public void SetRankingsResponse(ServerProviderResponseStatus status) => SetRankingsResponseEvent?.Invoke(status);
        public event Action<ServerProviderResponseStatus> SetPlayerStatisticResponseEvent;
        public void SetPlayerStatisticResponse(ServerProviderResponseStatus status) => SetPlayerStatisticResponseEvent?.Invoke(status);
        /// <summary>
        /// Handled by ApplicationController, which shows the loading and critical update screens.
        /// </summary>
        public event Action ShowDownloadPanelEvent;
        public void ShowDownloadPanel() => ShowDownloadPanelEvent?.Invoke();
        public event Action ShowCriticalPanelEvent;
        public void ShowCriticalPanel() => ShowCriticalPanelEvent?.Invoke();
        public event Action ReloadSeasonFinalDataEvent;
        public void ReloadSeasonFinalData() => ReloadSeasonFinalDataEvent?.Invoke();
    }
}
