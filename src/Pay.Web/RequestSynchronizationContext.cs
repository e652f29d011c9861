using System.Threading;
using System.Web;

namespace PAY.Web
{
    /// <summary>
    /// Mono's System.Web keeps HttpContext.Current per thread and brings no ASP.NET synchronization
    /// context, so the rest of an async action after an await ran without it and MVC could not find
    /// the action's view. Set for each request (Global.asax), this context runs those continuations
    /// with the request's HttpContext, as ASP.NET's own does.
    /// </summary>
    public class RequestSynchronizationContext : SynchronizationContext
    {
        readonly HttpContext context;

        public RequestSynchronizationContext(HttpContext context) { this.context = context; }

        public override void Post(SendOrPostCallback d, object state)
        {
            base.Post(s => Send(d, s), state);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            var previousSync = Current;
            var previous = HttpContext.Current;
            SetSynchronizationContext(this);
            HttpContext.Current = context;
            try { d(state); }
            finally { HttpContext.Current = previous; SetSynchronizationContext(previousSync); }
        }

        public override SynchronizationContext CreateCopy() { return new RequestSynchronizationContext(context); }
    }
}
