/*
 * Adapts Prism's logging interface to log4net, mapping each Prism category to the matching log4net
 * level and ignoring the priority.
 */
using System;
using log4net;
using log4net.Config;

namespace Intel.OBRORIO.Client
{
    public class CustomLogger : Microsoft.Practices.Prism.Logging.ILoggerFacade
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(CustomLogger));

        public void Log(string message, Microsoft.Practices.Prism.Logging.Category category, Microsoft.Practices.Prism.Logging.Priority priority)
        {
            // log4net is configured from the application config file on every call, before the
            // message is written.
            XmlConfigurator.Configure();

            switch (category)
            {
                case Microsoft.Practices.Prism.Logging.Category.Debug:
                    log.Debug(message);
                    break;
                case Microsoft.Practices.Prism.Logging.Category.Warn:
                    log.Warn(message);
                    break;
                // Prism's Exception category is written at log4net's Error level.
                case Microsoft.Practices.Prism.Logging.Category.Exception:
                    log.Error(message);
                    break;
                case Microsoft.Practices.Prism.Logging.Category.Info:
                    log.Info(message);
                    break;
            }
        }
    }
}
