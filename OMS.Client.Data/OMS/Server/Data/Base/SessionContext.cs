/*
 * Holds the current NHibernate session for contextual session lookup. The getter and the setter
 * make the same check: inside an HTTP request the session is kept in that request's Items, and
 * otherwise it is kept in a per-thread static field. A session set outside a request is therefore
 * not seen inside one, and the reverse.
 */
using NHibernate;
using NHibernate.Context;
using NHibernate.Engine;
using System;

namespace OMS.Server.Data.Base
{
    public class SessionContext:CurrentSessionContext
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so code that continues on another thread
        /// sees that thread's value.
        /// </summary>
        [ThreadStatic]
        private static ISession _threadSession;
        /// <summary>
        /// Key under which the session is kept in the request's Items.
        /// </summary>
        private const string HttpSessionKey = "DB70178B-9DB6-4A7C-95B7-D6945715F906";

        public SessionContext(ISessionFactoryImplementor factory)
        {
        }

        protected override ISession Session
        {
            get
            {
                var httpContext = ReflectiveHttpContext.HttpContextCurrentGetter();
                if (httpContext != null)
                    return ReflectiveHttpContext.HttpContextItemsGetter(httpContext)[HttpSessionKey] as ISession;
                else 
                    return _threadSession;
            }
            set
            {
                var httpContext = ReflectiveHttpContext.HttpContextCurrentGetter();
                if (httpContext != null) 
                    ReflectiveHttpContext.HttpContextItemsGetter(httpContext)[HttpSessionKey] = value;
                else 
                    _threadSession = value;
            }
        }
    }
}
