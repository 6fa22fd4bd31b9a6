using System.Collections.Generic;

namespace Assets.Content.Scripts.System.ServerProvider.ServerRequest
{
    /// <summary>
    /// Session response that carries a list of Authorization entries. The list is empty after
    /// construction unless one is passed in.
    /// </summary>
    public class AddIdResponse : SessionRequest
    {
        public List<Authorization> data;
        public AddIdResponse() : base()
        {
            data = new List<Authorization>();
        }

        public AddIdResponse(CallType call, string sessionId) : base(call, sessionId)
        {
            data = new List<Authorization>();
        }

        /// <summary>
        /// Keeps the given list itself and does not copy it, so null is stored as it is.
        /// </summary>
        public AddIdResponse(CallType call, string sessionId, List<Authorization> data) : base(call, sessionId)
        {
            this.data = data;
        }
    }
}
