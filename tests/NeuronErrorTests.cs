using RENRELOR;
using Xunit;

namespace Program.Tests
{
    public class NeuronErrorTests
    {
        [Fact]
        public void RootMseIsTheRootOfTheMeanSquaredMiss()
        {
            Assert.Equal(2f, new RootMSE().Calculate(1f, new[] { 3f, -1f }), 4);
        }

        [Fact]
        public void ArctanErrorFlattensLargeMisses()
        {
            float small = new Arctan().Calculate(0f, new[] { 0.1f });
            float large = new Arctan().Calculate(0f, new[] { 100f });
            Assert.InRange(small, 0.0099f, 0.0100f);
            Assert.True(large < 2.5f);
        }
    }
}
