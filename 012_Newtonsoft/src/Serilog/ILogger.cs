/*
 * Defines the logging contract. The ForContext overloads return loggers tied to enrichers, to a
 * property or to a source type. Write takes either a complete LogEvent or a level together with a
 * message template and its values. IsEnabled reports whether a level is switched on. Six pairs of
 * shorthand methods are named after the LogEventLevel values, each offered with and without an
 * exception.
 */
using System;
using System.Collections.Generic;
using Serilog.Core;
using Serilog.Events;

namespace Serilog
{
    public interface ILogger
    {
        /// <summary>
        /// Every ForContext overload returns an ILogger, and the caller logs through that returned
        /// logger to get the added context.
        /// </summary>
        ILogger ForContext(IEnumerable<ILogEventEnricher> enrichers);

        ILogger ForContext(string propertyName, object value, bool destructureObjects = false);

        ILogger ForContext<TSource>();

        ILogger ForContext(Type source);

        void Write(LogEvent logEvent);

        /// <summary>
        /// The attribute marks messageTemplate as the template whose placeholders the
        /// propertyValues fill in order.
        /// </summary>
        [MessageTemplateFormatMethod("messageTemplate")]
        void Write(LogEventLevel level, string messageTemplate, params object[] propertyValues);

        [MessageTemplateFormatMethod("messageTemplate")]
        void Write(LogEventLevel level, Exception exception, string messageTemplate, params object[] propertyValues);

        /// <summary>
        /// Callers can check this before building costly property values for a level.
        /// </summary>
        bool IsEnabled(LogEventLevel level);

        /// <summary>
        /// Each level name has two overloads; the second one takes an exception to attach to the
        /// event.
        /// </summary>
        [MessageTemplateFormatMethod("messageTemplate")]
        void Verbose(string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Verbose(Exception exception, string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Debug(string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Debug(Exception exception, string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Information(string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Information(Exception exception, string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Warning(string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Warning(Exception exception, string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Error(string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Error(Exception exception, string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Fatal(string messageTemplate, params object[] propertyValues);
        [MessageTemplateFormatMethod("messageTemplate")]
        void Fatal(Exception exception, string messageTemplate, params object[] propertyValues);
    }
}
