/*
 * Runs the gacha screen as a state machine that begins by fetching the gacha list. DrawGacha and
 * OpenPopup store their arguments in public fields before they switch state, and the state that is
 * entered reads them back from here.
 */
using System;
using Gacha2.States;
using UnityEngine;

namespace Gacha2
{
    public class StateMachine : StateMachineBase<StateMachine>
    {
        public Gacha2Scene scene;
        [NonSerialized] public int drawGachaId;
        [NonSerialized] public int drawGachaCount;
        [NonSerialized] public bool drawGachaBonus;
        /// <summary>
        /// PopupState invokes this on entry.
        /// </summary>
        [NonSerialized] public Action openPopupAction;

        protected override void Start()
        {
            SetState<ListAPIState>();
        }

        public void DrawGacha(int id, int count, bool bonus)
        {
            drawGachaId = id;
            drawGachaCount = count;
            drawGachaBonus = bonus;
            SetState<DrawAPIState>();
        }

        public void OpenPopup(Action action)
        {
            openPopupAction = action;
            SetState<PopupState>();
        }
    }
}
