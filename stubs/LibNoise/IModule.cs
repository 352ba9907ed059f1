// Stand-in for the LibNoise library: only the members that SampleImageGenerator calls.
namespace LibNoise
{
    /// <summary>
    /// Anything that gives a value for each point in three dimensions.
    /// </summary>
    public interface IModule
    {
        double GetValue(double x, double y, double z);
    }
}
