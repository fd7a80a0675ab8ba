/*
 * Sends game analytics and error reports to Firebase Analytics once Begin has confirmed that
 * Firebase's dependencies are available. Begin hooks HandleException into Unity's log callback and
 * starts an asynchronous dependency check, whose continuation sets the shared _isReady flag. Every
 * event method checks that flag first, so events raised before the check finishes, or after it
 * fails, are dropped, not queued. The event methods wrap their Firebase calls in try blocks and
 * log failures as errors. Those error logs then pass through HandleException like any other error.
 */
using Assets.Game.Enums;
using Firebase;
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class FirebaseTool
    {
        /// <summary>
        /// Only Begin and its dependency-check continuation write this flag, and the continuation
        /// may run on a thread-pool thread.
        /// </summary>
        private static bool _isReady = false;

        /// <summary>
        /// Forwards the exception as LogType.Exception, so it always gets past the type filter
        /// below.
        /// </summary>
        public static void HandleException(Exception ex)
        {
            HandleException(ex.Message, ex.StackTrace, LogType.Exception);
        }

        /// <summary>
        /// The signature matches Application.LogCallback, so Begin can subscribe this method. Only
        /// errors and exceptions are handled, and warnings fall through untouched.
        /// </summary>
        public static void HandleException(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                try
                {
                    string result = "Level: " + GamePrefs.SelectedLevel + "\r\n";
                    if (_isReady)
                    {
                        // Message and stack trace are joined with null treated as empty, so a
                        // missing stack trace still sends the message.
                        string text = (message ?? string.Empty) + "\r\n" + (stackTrace ?? string.Empty);
                        List<Parameter> parameters = new List<Parameter>
                    {
                        new Parameter(FirebaseAnalytics.ParameterLevel, GamePrefs.SelectedLevel)
                    };
                        // The text is split into at most 15 chunks of 90 characters, named msg_0
                        // to msg_14, and anything past 1350 characters is dropped. For example,
                        // 200 characters become msg_0 (90), msg_1 (90) and msg_2 (20), and the
                        // loop breaks at i = 3.
                        for (int i = 0; i < 15; i++)
                        {
                            string part = string.Empty;
                            if (text.Length > 0)
                            {
                                part = text.Substring(0, Math.Min(text.Length, 90));
                                text = text.Substring(part.Length);
                            }
                            else
                            {
                                break;
                            }
                            parameters.Add(new Parameter("msg_" + i, part));
                        }

                        // This call is itself inside the log callback, so any error it raises is
                        // caught below and logged as a warning, which this handler does not report.
                        FirebaseAnalytics.LogEvent("exception_handle", parameters.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("Analitic error: " + ex.Message);
                }
                // Every handled error is echoed as a warning, whether or not Firebase is ready.
                // Warnings are not handled here, so this does not call the handler again.
                Debug.LogWarning(message);
            }
        }

        public static void Begin()
        {
            try
            {
                // Clearing the flag pauses all events until the new dependency check completes.
                _isReady = false;
                // Removing the handler before adding it keeps repeated Begin calls from
                // subscribing it twice.
                Application.logMessageReceived -= FirebaseTool.HandleException;
                Application.logMessageReceived += FirebaseTool.HandleException;
                // The dependency check runs asynchronously. Begin returns at once, and the
                // continuation decides whether analytics is enabled.
                FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(delegate (Task<DependencyStatus> task)
                {
                    // A faulted check is logged here: the surrounding try block has already ended.
                    if (task.IsFaulted)
                    {
                        Debug.LogError("Analitic error: " + task.Exception.Message);
                        return;
                    }
                    DependencyStatus status = task.Result;
                    if (status == DependencyStatus.Available)
                    {
                        // The flag is set before collection is enabled and the app-open event is
                        // logged, so those calls pass the ready checks.
                        _isReady = true;
                        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
                        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen);
                    }
                    else
                    {
                        _isReady = false;
                        // This error goes through HandleException, but with _isReady false it is
                        // only echoed as a warning and is not sent.
                        Debug.LogError(string.Format("Could not resolve all Firebase dependencies: {0}", status));
                    }
                });
            }
            catch (Exception ex)
            {
                // This catch only covers failures while subscribing or starting the check, not
                // failures inside the asynchronous continuation.
                Debug.LogError("Analitic error: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends a parameterless custom event, but only after the dependency check has succeeded.
        /// OnTutorialShowed, OnOpenedFromNotification and OnPolicyAccepted follow the same pattern
        /// with their own event names.
        /// </summary>
        public static void OnTutorialOpened()
        {
            if (_isReady)
            {
                try
                {
                    FirebaseAnalytics.LogEvent("tutorial_opened");
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        public static void OnTutorialShowed()
        {
            if (_isReady)
            {
                try
                {
                    FirebaseAnalytics.LogEvent("tutorial_showed");
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        public static void OnOpenedFromNotification()
        {
            if (_isReady)
            {
                try
                {
                    FirebaseAnalytics.LogEvent("notification_opened");
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        public static void OnPolicyAccepted()
        {
            if (_isReady)
            {
                try
                {
                    FirebaseAnalytics.LogEvent("policy_accepted");
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        public static void ShowFrame(FrameTypes type)
        {
            if (_isReady)
            {
                try
                {
                    // The frame enum's name is used as both the screen name and the screen class.
                    FirebaseAnalytics.SetCurrentScreen(screenClassOverride: type.ToString(), screenName: type.ToString());
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The sign-up event is meant to be sent once per install. The prefs flag is set and saved
        /// only after LogEvent returns, so a failed or not-ready attempt leaves it unset and a
        /// later call can report again.
        /// </summary>
        public static void OnLoginGoogleServices()
        {
            if (_isReady)
            {
                // This prefs read sits outside the try block, so its exceptions reach the caller.
                if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsLoginGoogleServices"))
                {
                    return;
                }
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp, new Parameter[]
                    {
                    new Parameter(FirebaseAnalytics.ParameterSignUpMethod, "Google Play services"),
                    new Parameter(FirebaseAnalytics.ParameterLevel, GamePrefs.SelectedLevel),
                    });
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsLoginGoogleServices", true);
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The value is sent as its absolute value, so a negative grant from AppendCurrency is
        /// reported as a positive amount. The level is read from GamePrefs at call time.
        /// </summary>
        public static void OnEarnVirtualCurrency(Affilation affilation, string type, int value)
        {
            if (_isReady)
            {
                try
                {
                    int selectedLevel = GamePrefs.SelectedLevel;
                    Parameter[] parameters =
                    {
                    new Parameter(FirebaseAnalytics.ParameterAffiliation, affilation.ToString()),
                    new Parameter(FirebaseAnalytics.ParameterLevel, selectedLevel),
                    new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, type),
                    new Parameter(FirebaseAnalytics.ParameterValue, Math.Abs(value))
                };
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, parameters);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// CurrencyTool passes the amount already rounded to an integer, and it is sent as its
        /// absolute value together with the current level.
        /// </summary>
        public static void OnSpendVirtualCurrency(string itemName, string currencyType, int currencyValue)
        {
            if (_isReady)
            {
                try
                {
                    int selectedLevel = GamePrefs.SelectedLevel;
                    Parameter[] parameters =
                    {
                    new Parameter(FirebaseAnalytics.ParameterLevel, selectedLevel),
                    new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
                    new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currencyType),
                    new Parameter(FirebaseAnalytics.ParameterValue, Math.Abs(currencyValue))
                };
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, parameters);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The level index is sent both as the level name string and as the integer level.
        /// </summary>
        public static void LogLevelBegin(int levelIndex)
        {
            if (_isReady)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, new Parameter[]
                    {
                    new Parameter(FirebaseAnalytics.ParameterLevelName, levelIndex.ToString()),
                    new Parameter(FirebaseAnalytics.ParameterLevel, levelIndex)
                    });
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }

        public static void LogLevelEnd(int levelIndex, int starCount)
        {
            if (_isReady)
            {
                try
                {
                    // The star count goes into Firebase's success parameter.
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd, new Parameter[]
                    {
                    new Parameter(FirebaseAnalytics.ParameterLevelName, levelIndex.ToString()),
                    new Parameter(FirebaseAnalytics.ParameterLevel, levelIndex),
                    new Parameter(FirebaseAnalytics.ParameterSuccess, starCount)
                    });
                    // Milestone levels also get their own event: level 25 logs "stage_ended_25" as
                    // well, while level 26 logs only the level-end event.
                    if (levelIndex == 0 || levelIndex == 5 || levelIndex == 10 || levelIndex == 25 || levelIndex == 50 || levelIndex == 100)
                    {
                        FirebaseAnalytics.LogEvent("stage_ended_" + levelIndex);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Analitic error: " + ex.Message);
                }
            }
        }
    }
}
