/*
 * Floating score label: SetScore fills in the text, colour and position and restarts the clock,
 * and Update then moves it up 50 units a second until 1.7 seconds have passed, when it deactivates
 * itself.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Enviroments
{
    public class Digit : MonoBehaviour
    {
        private Transform _tr;
        private TextMeshPro _text;
        private DateTime _startTime;
        
        void Update()
        {
            // _startTime defaults to DateTime.MinValue, so an Update before any SetScore
            // deactivates the object at once.
            if ((DateTime.Now - _startTime).TotalMilliseconds > 1700)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Vector3 position = _tr.position;
                position[1] += Time.deltaTime * 50;
                _tr.position = position;
            }
        }

        public void SetCurrentFont(TMP_FontAsset font)
        {
            // Transform and text are looked up lazily so either setter works first.
            if (_tr == null)
            {
                _tr = gameObject.transform;
            }
            if (_text == null)
            {
               _text = _tr.GetComponent<TextMeshPro>();
            }
            _text.font = font;
        }

        // Положение на экране
        // должно быть установлено перед каждым включением
        public void SetScore(Vector2 position, string score, Color color)
        {
            if (_tr == null)
            {
                _tr = gameObject.transform;
            }
            if (_text == null)
            {
                _text = _tr.GetComponent<TextMeshPro>();
            }
            _text.text = score;
            _text.color = color;
            // Keeps the current z; only x and y come from the argument.
            _tr.position = new Vector3(position.x, position.y, _tr.position.z);
            _startTime = DateTime.Now;
        }
    }
}
