using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class GameLayerTests
    {
        [Fact]
        public void DispatcherCallsListenersInPriorityOrderUntilTheyLeave()
        {
            var heard = new List<string>();
            Dispatcher.EventSubscribeHandler late = (id, info) => heard.Add("late " + ((EventInfo_II)info).int2);
            Dispatcher.EventSubscribeHandler early = (id, info) => heard.Add("early " + ((EventInfo_II)info).int1);
            Dispatcher.Subscribe(EventId.TargetAimed, late, 5);
            Dispatcher.Subscribe(EventId.TargetAimed, early, 1);

            Dispatcher.Send(EventId.TargetAimed, new EventInfo_II(7, 9));
            Dispatcher.Send(EventId.TargetAimed, new EventInfo_II(1, 2), Dispatcher.EventTargetType.ToOthers);
            Dispatcher.Unsubscribe(EventId.TargetAimed, late);
            Dispatcher.Send(EventId.TargetAimed, new EventInfo_II(3, 4));
            Dispatcher.Unsubscribe(EventId.TargetAimed, early);

            Assert.Equal(new[] { "early 7", "late 9", "early 3" }, heard);
        }
    }
}
