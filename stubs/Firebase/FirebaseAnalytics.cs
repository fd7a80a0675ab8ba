// Stand-in for Firebase Analytics (analytics SDK, not rebuilt): events and screens are written to the console, one line each; nothing is sent.
using System;
using System.Globalization;
using System.Text;

namespace Firebase.Analytics
{
    /// <summary>
    /// Writes with Console.WriteLine, not UnityEngine.Debug: the game's log handler forwards
    /// errors to Firebase, and going back through Debug could loop.
    /// </summary>
    public static class FirebaseAnalytics
    {
        public static string EventAppOpen { get { return "app_open"; } }
        public static string EventEarnVirtualCurrency { get { return "earn_virtual_currency"; } }
        public static string EventLevelEnd { get { return "level_end"; } }
        public static string EventLevelStart { get { return "level_start"; } }
        public static string EventSignUp { get { return "sign_up"; } }
        public static string EventSpendVirtualCurrency { get { return "spend_virtual_currency"; } }

        public static string ParameterAffiliation { get { return "affiliation"; } }
        public static string ParameterItemName { get { return "item_name"; } }
        public static string ParameterLevel { get { return "level"; } }
        public static string ParameterLevelName { get { return "level_name"; } }
        public static string ParameterSignUpMethod { get { return "sign_up_method"; } }
        public static string ParameterSuccess { get { return "success"; } }
        public static string ParameterValue { get { return "value"; } }
        public static string ParameterVirtualCurrencyName { get { return "virtual_currency_name"; } }

        /// <summary>
        /// This stub only prints the switch. LogEvent and SetCurrentScreen go on writing after
        /// collection is disabled, whereas the SDK stops collecting events.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Console.WriteLine("[Firebase] collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void SetCurrentScreen(string screenName, string screenClassOverride)
        {
            string line = "[Firebase] screen " + OneLine(screenName);
            if (screenClassOverride != null && screenClassOverride != screenName)
                line += " class=" + OneLine(screenClassOverride);
            Console.WriteLine(line);
        }

        public static void LogEvent(string name)
        {
            Console.WriteLine("[Firebase] event " + OneLine(name));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StringBuilder line = new StringBuilder("[Firebase] event ");
            line.Append(OneLine(name));
            if (parameters != null)
            {
                foreach (Parameter parameter in parameters)
                {
                    if (parameter == null)
                        continue;
                    line.Append(' ').Append(OneLine(parameter.Name)).Append('=').Append(OneLine(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture)));
                }
            }
            Console.WriteLine(line.ToString());
        }

        private static string OneLine(string text)
        {
            if (text == null)
                return string.Empty;
            return text.Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }

    /// <summary>
    /// Only the long and string constructors exist here, while the SDK's Parameter also takes a
    /// double. A float or double value therefore does not compile against this stub.
    /// </summary>
    public class Parameter
    {
        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public string Name { get; private set; }

        /// <summary>
        /// A long or a string, as given to the constructor.
        /// </summary>
        public object Value { get; private set; }
    }
}
