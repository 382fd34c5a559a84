using System.Collections.Generic;
using RENRELOR;
using Xunit;

namespace Program.Tests
{
    public class BackboneTests
    {
        private class Listener : ISubscriber
        {
            public readonly List<Message> Heard = new List<Message>();
            public string Description { get; set; }
            public void Reaction(Message message, params object[] parameters) { Heard.Add(message); }
        }

        [Fact]
        public void ParametersAreReadByTypeAndPosition()
        {
            object[] parameters = { 5, "a", 7 };
            Assert.Equal(7, parameters.Get<int>(1));
            Assert.Equal("a", parameters.Get<string>(0));
            Assert.Null(parameters.Get<string>(1));
            Assert.Equal(0, parameters.Get<int>(2));

            PSYParams bag = PSYParams.New(5, "a", 7);
            Assert.Equal(7, bag.Get<int>(1));
            Assert.Equal("a", bag.String);
        }

        [Fact]
        public void SubscriptionWaitsForItsService()
        {
            var listener = new Listener();
            var service = new StaticPattern();
            service.DeleteInstance();
            StaticType.UI.AddSubscriber(listener);
            Assert.True(StaticContainer.Get(StaticType.UI).IsEmpty);

            service.SaveInstance();
            service.Event(Message.ButtonClick);
            Assert.Equal(new[] { Message.ButtonClick }, listener.Heard);

            StaticType.UI.RemoveSubscriber(listener);
            service.DeleteInstance();
        }

        [Fact]
        public void ClamperArithmetic()
        {
            var health = new Clamper(100);
            health -= 30;
            Assert.Equal(70f, (float)health);
            health.Plus(50);
            Assert.True(health.Peaked);
            Clamper sum = new Clamper(1, 2, 3) + new Clamper(1, 1, 1);
            Assert.Equal(new[] { 2f, 3f, 4f }, new[] { sum.Min, sum.Current, sum.Max });
        }

        [Fact]
        public void CurrencyValueScalesItsAmount()
        {
            CurrencyValue price = new CurrencyValue(CurrencyType.Gold, 10f) * 1.5f;
            Assert.Equal(CurrencyType.Gold, price.Type);
            Assert.Equal(15f, price.Amount);
        }
    }
}
