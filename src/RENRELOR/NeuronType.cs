/*
 * Roles a neuron can take, with None as the zero default.
 */
namespace RENRELOR
{
    public enum NeuronType
    {
        None,
        Input,
        Hidden,
        Output,
        Bias
    }
}
