// Stand-in for the LibNoise library: only the members that SampleImageGenerator calls.
namespace LibNoise
{
    /// <summary>
    /// Quality of the noise; the stand-in always interpolates with a quintic curve.
    /// </summary>
    public enum NoiseQuality
    {
        High
    }
}
