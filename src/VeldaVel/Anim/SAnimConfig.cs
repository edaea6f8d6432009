/*
 * Holds an animation timeline: a total time plus an ordered list of frames read from an XML
 * document whose root element is named root. Triggle fires frames from a cursor held by the caller
 * as time advances, and LoadFromXml or LoadFromString replaces the frames.
 */
using System;
using System.Collections.Generic;

using VeldaVel.Res;
using VeldaVel.Util;

namespace VeldaVel.Anim
{
    // 动作配置
    public class SAnimConfig
    {
        public float fTotalTime;
        public List<SAnimFrame> frames = new List<SAnimFrame>();

        /// <summary>
        /// Fires frames from nCursor onward while each one can trigger at time, stops at the first
        /// that cannot, and leaves the cursor there. For example, with the cursor at 1, frames 1
        /// and 2 ready and frame 3 not, frames 1 and 2 fire and the cursor becomes 3. An
        /// out-of-range cursor fires nothing.
        /// </summary>
        public void Triggle(SuperAnim sa, float time, ref int nCursor)
        {
            if (nCursor < 0 || nCursor >= frames.Count)
            {
                return;
            }
            int nCur = nCursor;
            for (; nCur < frames.Count; nCur++)
            {
                if (!frames[nCur].CanTriggle(time))
                    break;
                frames[nCur].Triggle(sa);
            }
            nCursor = nCur;
        }

        private void Reset()
        {
            frames.Clear();
        }

        private string ReadTextFile(string fn)
        {
            System.IO.StreamReader sr = new System.IO.StreamReader(fn);
            string content = sr.ReadToEnd();
            sr.Close();
            return content;
        }

        public void LoadFromXml(string fn)
        {
            string xml = ReadTextFile(fn);
            LoadFromString(xml);
        }

        public void LoadFromString(string content)
        {
            // Clears earlier frames, so loading twice does not append to them.
            Reset();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, DTDs and external entities are not fetched during parsing.
            doc.XmlResolver = null;
            doc.LoadXml(content);
            System.Xml.XmlNode root = doc.SelectSingleNode("root");
            // 0f is passed as the fallback value for totaltime.
            fTotalTime = Xml.GetAttribute( root, "totaltime", 0f);

            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                // Only direct children named frame become frames, and they are kept in document
                // order.
                if( root.ChildNodes[i].Name == "frame")
                {
                    SAnimFrame frame = new SAnimFrame();
                    frame.LoadFromXml(root.ChildNodes[i]);
                    frames.Add(frame);
                }
            }
        }
    }

}
