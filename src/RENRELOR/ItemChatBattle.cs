/*
 * Battle chat command button that carries a chat message, a test string and a voice event key,
 * which defaults to the thanks command. Hover drives its look: Init stops ignoring mouse-in and
 * mouse-out, which then play the select and deselect animations. Setup takes nothing from its
 * params.
 */
using UnityEngine;
using UnityEngine.UI;

using Photon;
using RENRELOR;
using ChatMessage = RENRELOR.ChatMessage;


namespace RENRELOR
{
    public class ItemChatBattle : ARController
    {

        [SerializeField]
        public ChatMessage chatByttonName;

        [SerializeField]
        private VoiceEventKey key = VoiceEventKey.ChatCommand_05_Thanks;
        public string testMessage = string.Empty;

        public VoiceEventKey VoiceKey
        {
            get { return key; }
        }


        protected override void Init()
        {
            base.Init();

            // Removing both events from the ignore list lets the hover handlers below receive
            // them.
            ignoreEvents.Remove(PSYViewEvent.MouseOut);
            ignoreEvents.Remove(PSYViewEvent.MouseIn);
        }

        protected override void OnSetup(PSYParams param)
        {
        }

        #region EVENTS
        protected override void OnViewMouseIn()
        {
            view.PlayAnimation(PSYAnimationEvent.Select);
        }

        protected override void OnViewMouseOut()
        {
            view.PlayAnimation(PSYAnimationEvent.Deselect);
        }
        #endregion

        private void Clear()
        {
        }
    }
}
