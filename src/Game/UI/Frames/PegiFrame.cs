/*
 * Runs the startup screen: it initialises services one step per frame and then opens the splash
 * screen. Start creates the InitState iterator, and Update advances it by hand with MoveNext, once
 * per frame, rather than through StartCoroutine. Each service call sits in its own try block that
 * reports failures to FirebaseTool.HandleException, so a throwing call does not stop the later
 * steps. Each step also logs its duration and the total time since Start. BeginGame is called on
 * frames where the iterator has finished and at least 2.5 seconds have passed since Start.
 */
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
    public class PegiFrame : FrameBase
    {
        private DateTime _startDate;
        private IEnumerator _initState;
        private CheckWait _wait = new CheckWait(50);

        void Start()
        {
            _startDate = DateTime.Now;
            _initState = InitState();
        }

        void Update()
        {
            // Each frame runs the next step; the iterator is dropped once MoveNext reports no more
            // steps.
            if (_initState != null)
                if (!_initState.MoveNext())
                    _initState = null;

            // Both gates must be met: 2500 ms since Start, and a finished iterator.
            if ((DateTime.Now - _startDate).TotalMilliseconds < 2500)
                return;

            if (_initState != null)
                return;

            BeginGame();
        }

        private void LogTime(DateTime beginTime, string name)
        {
            // Logs the step time and the time since Start, both in milliseconds.
            Debug.Log(name + " " + ((DateTime.Now - beginTime).TotalMilliseconds) + " total " + (DateTime.Now - _startDate).TotalMilliseconds);
        }

        private IEnumerator InitState()
        {
            DateTime beginTime = DateTime.Now;
            try
            {
                FirebaseTool.Begin();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            LogTime(beginTime, "init firebase");
            // Yielding hands control back to Update, so the next step runs on the following frame.
            yield return 0;

            beginTime = DateTime.Now;
            try
            {
                AudioAccess.Init();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            LogTime(beginTime, "init audioaccess");
            yield return 0;

            beginTime = DateTime.Now;
            try
            {
                // This step runs one frame after AudioAccess.Init.
                AudioAccess.PlaySound(SoundType.Pegi3, false);
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            LogTime(beginTime, "init play pegi3");
            yield return 0;

            beginTime = DateTime.Now;
            try
            {
                AdHelper.Init();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            LogTime(beginTime, "init ads");
            yield return 0;

            beginTime = DateTime.Now;
            try
            {
                NotificationTool.CheckNotifications();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            LogTime(beginTime, "init notifications");
            yield return 0;

            beginTime = DateTime.Now;
            try
            {
                PokemonTool.CheckPokemonsPage();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            LogTime(beginTime, "init pokemons");
            yield return 0;

            beginTime = DateTime.Now;
            try
            {
                // These three calls share one step and one timing entry. Each has its own try
                // block, so a failure in one still lets the next run.
                Assets.Game.Tools.PokemonTool.CheckStarsChest();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            try
            {
                Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataBase.GetUpgrades();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }
            try
            {
                PokemonTool.DailyDeals.GetValue();
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }

            LogTime(beginTime, "init starschest");
            yield return 0;

            beginTime = DateTime.Now;

            try
            {
                PokemonTool.GetDailyDeals(false);
            }
            catch (Exception e)
            {
                FirebaseTool.HandleException(e);
            }

            LogTime(beginTime, "init dailydeals");

            // This final yield makes one more MoveNext return true, so the iterator is cleared one
            // frame after the daily deals step.
            yield return null;
        }

        void BeginGame()
        {
            AudioAccess.BeginMusic();
            FrameCanvasSystem.Instanse.ShowSplash();
        }
    }
}
