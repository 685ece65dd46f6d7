/*
 * Turns a per-frame hover boolean into edge events: call MyUpdate once each frame, and IsEnter or
 * IsLeave is true only on the update where the hover state changes, while IsHover mirrors the
 * latest input.
 */
using UnityEngine;

namespace CustomUtil
{
    public class MouseTrack 
    {
        private bool mEnter;
        private bool mLeave;
        private bool isEnter;
        private bool isLeave;
        private bool isHover;
        public MouseTrack()
        {
            Reset();
        }
        public bool IsEnter
        {
            get { return isEnter; }
        }
        public bool IsLeave
        {
            get { return isLeave; }
        }
        public bool IsHover
        {
            get { return isHover; }
        }

        public void Reset()
        {
            mEnter = false;
            // Starting in the left state means hovering on the first update after Reset reports an
            // enter.
            mLeave = true;
            isEnter = false;
            isLeave = false;
            isHover = false;
        }

        public void MyUpdate(bool hover)
        {
            // Edge flags are cleared on every call so each one lasts exactly one update.
            isEnter = false;
            isLeave = false;
            isHover = hover;

            if (isHover)
            {
                if (mLeave)
                {
                    mEnter = true;
                    mLeave = false;
                    isEnter = true;
                }
            }
            else if (mEnter)
            {
                mLeave = true;
                mEnter = false;
                isLeave = true;
            }

        }


    }
}
