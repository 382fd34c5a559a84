/*
 * Merges float axis input from several sources: the container lazily keeps one InputLogger per
 * InputSender, and each logger stores the last value set per axis, keyed by the enum's integer
 * value. Writers go through SetAxis with their sender, and readers either ask one sender or call
 * GetAxis(axis), which picks the strongest value across all non-Archive loggers. Axes never set
 * read as 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
    public class InputLoggersContainer
    {
        /// <summary>
        /// Both collections are created together by the first GetLogger call, so until then loggers
        /// is null and the merged GetAxis returns 0.
        /// </summary>
        Dictionary<int, InputLogger> axisLoggers;
        List<InputLogger> loggers;

        public List<InputLogger> Loggers
        {
            get { return loggers; }
        }
        public float GetAxis(Axis axis)
        {
            float res = 0f;
            if (loggers != null)
            {
                for (int i = 0; i < loggers.Count; i++)
                {
                    InputLogger logger = loggers[i];
                    if (logger.Sender == InputSender.Archive) continue;
                    float new_axis = logger.GetAxis(axis);
                    // Strict comparison keeps the earlier logger on ties: values 0.5 then -0.5
                    // give 0.5, while -0.8 then 0.5 give -0.8.
                    if (Mathf.Abs(new_axis) > Mathf.Abs(res)) res = new_axis;
                }
            }
            return res;
        }
        public float GetAxis(InputSender sender, Axis axis)
        {
            // GetLogger creates a logger for an unseen sender, so reading from a new sender
            // registers it and returns 0.
            InputLogger logger = GetLogger(sender);
            float res = logger.GetAxis(axis);
            return res;
        }

        public void SetAxis(InputSender sender, Axis axis, float value)
        {
            InputLogger logger = GetLogger(sender);
            logger.SetAxis(axis, value);
        }

        public InputLogger GetLogger(InputSender sender)
        {
            if (axisLoggers == null)
            {
                axisLoggers = new Dictionary<int, InputLogger>();
                loggers = new List<InputLogger>();
            }

            InputLogger res = null;
            if (!axisLoggers.TryGetValue((int)sender, out res))
            {
                res = new InputLogger(sender);
                loggers.Add(res);
                axisLoggers.Add((int)sender, res);
            }

            return res;
        }
    }

    public class InputLogger
    {
        InputSender sender;
        Dictionary<int, float> axis;

        public InputLogger(InputSender sender)
        {
            this.sender = sender;
        }

        public InputSender Sender
        {
            get { return sender; }
        }

        public Dictionary<int, float> Axis
        {
            get
            {
                // Created on first access, so a logger never written to still answers reads with
                // 0.
                if (axis == null)
                {
                    axis = new Dictionary<int, float>();
                }
                return axis;
            }
        }

        public void SetAxis(Axis axis, float value)
        {
            int ind = (int)axis;
            Axis[ind] = value;
        }

        public float GetAxis(Axis axis)
        {
            float res = 0f;
            int ind = (int)axis;
            // On a missing key TryGetValue sets res to 0, which becomes the result.
            if (Axis.TryGetValue(ind, out res))
            {
            }
            return res;
        }
    }
}
