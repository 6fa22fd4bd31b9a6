using System.Collections.Generic;

namespace Assets.Content.Scripts.System.ServerProvider.ServerRequest
{
    /// <summary>
    /// Session request that carries a list of Authorization entries. The list is empty after
    /// construction unless one is passed in.
    /// </summary>
    public class AddIdRequest : SessionRequest
    {
        public List<Authorization> data;
        public AddIdRequest() : base()
        {
            data = new List<Authorization>();
        }

        public AddIdRequest(CallType call, string sessionId) : base(call, sessionId)
        {
            data = new List<Authorization>();
        }

        /// <summary>
        /// Keeps the given list itself and does not copy it, so null is stored as it is.
        /// </summary>
        public AddIdRequest(CallType call, string sessionId, List<Authorization> data) : base(call, sessionId)
        {
            this.data = data;
        }
    }
}
