using System;
using LibNoise;

namespace SampleImageGenerator.Modules.Operations
{
    /// <summary>
    /// Gives the sum of the values of its modules.
    /// </summary>
    [Serializable]
    internal class Add : IModule
    {
        public IModule[] Modules { get; set; }

        public double GetValue(double x, double y, double z)
        {
            var value = 0.0;
            foreach (var module in Modules)
                value += module.GetValue(x, y, z);
            return value;
        }
    }
}
