using System.Collections.Generic;

namespace Assets.Content.Scripts.System.ServerProvider.ServerRequest
{
    /// <summary>
    /// A call without a session; every request names its call.
    /// </summary>
    public class BaseRequest
    {
        public string call;

        public BaseRequest()
        {
        }

        public BaseRequest(CallType call)
        {
            this.call = call.ToString();
        }
    }

    /// <summary>
    /// A call made within a session; an unknown session is answered with error 21.
    /// </summary>
    public class SessionRequest : BaseRequest
    {
        public string sessionId;

        public SessionRequest()
        {
        }

        public SessionRequest(CallType call, string sessionId) : base(call)
        {
            this.sessionId = sessionId;
        }
    }

    public class HashRequest : BaseRequest
    {
        public string type;

        public HashRequest(CallType call, HeshType type) : base(call)
        {
            this.type = type.ToString();
        }
    }

    /// <summary>
    /// Logs in with the listed ids; isNew is sent as false by the game.
    /// </summary>
    public class AuthorizationRequest : BaseRequest
    {
        public List<Authorization> data;
        public bool isNew;

        public AuthorizationRequest(CallType call, List<Authorization> data, bool isNew) : base(call)
        {
            this.data = data;
            this.isNew = isNew;
        }
    }

    /// <summary>
    /// One id of a player: its kind (an AuthorizationType name) and value.
    /// </summary>
    public class Authorization
    {
        public string type;
        public string name;

        public Authorization()
        {
        }

        public Authorization(AuthorizationType type, string name)
        {
            this.type = type.ToString();
            this.name = name;
        }
    }

    public class ChangeCountryRequest : SessionRequest
    {
        public int countryId;

        public ChangeCountryRequest(CallType call, string sessionId, int countryId) : base(call, sessionId)
        {
            this.countryId = countryId;
        }
    }

    /// <summary>
    /// Sends the points won per team; the server adds them to the player's and the team's ranking.
    /// </summary>
    public class SetRangingRequest : SessionRequest
    {
        public List<TeamRanking> data;

        public SetRangingRequest(CallType call, string sessionId, List<TeamRanking> data) : base(call, sessionId)
        {
            this.data = data;
        }
    }

    public class TeamRanking
    {
        public int teamId;
        public int ranking;

        public TeamRanking()
        {
        }

        public TeamRanking(int teamId, int ranking)
        {
            this.teamId = teamId;
            this.ranking = ranking;
        }
    }
}
