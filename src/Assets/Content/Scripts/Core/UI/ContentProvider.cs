/*
 * Loads UI sprites and uniform textures from Resources, using folder paths combined with a team or
 * country key. It also reads team and country data from the DataBaseHolder held by
 * ApplicationController. The Resources methods return whatever Resources.Load returns for the
 * built path.
 */
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI
{
    public class ContentProvider : MonoBehaviour
    {
        /// <summary>
        /// The path uses the string form of teamType. For a team that converts to "X", the path is
        /// "Icons/X".
        /// </summary>
        public Sprite GetTeamIcon(TeamInstance teamType)
        {
            return Resources.Load<Sprite>("Icons/" + teamType);
        }

        public Sprite GetCountryFlag(string countryName)
        {
            return Resources.Load<Sprite>("UICountryFlags/" + countryName);
        }

        /// <summary>
        /// The numeric id becomes the file name, so flags are stored under their country id as well
        /// as under the names used by the string overload.
        /// </summary>
        public Sprite GetCountryFlag(int countryId)
        {
            return Resources.Load<Sprite>("UICountryFlags/" + countryId);
        }

        public Texture GetPlayerModelTexture(TeamInstance teamType)
        {
            return Resources.Load<Texture>("Uniform/Player/player_" + teamType);
        }

        public Texture GetGoalkeeperModelTexture(TeamInstance teamType)
        {
            return Resources.Load<Texture>("Uniform/Goalkeeper/goalkeeper_" + teamType);
        }

        public string[] GetTeamNamesArray()
        {
            // The names follow TeamsList order, so index i here matches TeamsList[i].
            var teamsArray = new string[ApplicationController.Instance.DataBaseHolder.TeamsList.Count];

            for (int i = 0; i < teamsArray.Length; i++)
            {
                teamsArray[i] = ApplicationController.Instance.DataBaseHolder.TeamsList[i].Name;
            }

            return teamsArray;
        }

        public CountrysList[] GetCountriesArray()
        {
            return ApplicationController.Instance.DataBaseHolder.CountrysList.ToArray();
        }

        public string GetCountryName(int countryId)
        {
            return ApplicationController.Instance.DataBaseHolder.CountrysList.Find(v => v.countryId == countryId).name;
        }

        /// <summary>
        /// When no team has this id, it logs an error and returns an empty string instead of null.
        /// </summary>
        public string GetTeamName(int teamId)
        {
            string teamName = string.Empty;

            var currentTeam = ApplicationController.Instance.DataBaseHolder.TeamsList.Find(v => v.TeamId == teamId);

            if (currentTeam != null)
            {
                teamName = currentTeam.Name;
            }
            else
            {
                Debug.LogError(string.Format("[{0}][GetTeamName]ERROR:D currentTeam is null!", GetType().Name));
            }

            return teamName;
        }
    }
}
