using System;
using System.Collections.Generic;
using System.Drawing;
using LibNoise;
using SampleImageGenerator.Modules.Operations;
using SampleImageGenerator.Modules;

namespace SampleImageGenerator.Factories
{
    internal class ModuleFactory
    {
        /// <summary>
        /// Salt value used when generating modules using a random number generator. The value prevents artifacts caused
        /// by the fact that random number generators use a deterministic algorithm to generate result given a client
        /// supplied seed. Without a salt value, the results of a ModuleFactory using a seed will be have significant
        /// correlation with a factory which does not salt the seed value.
        /// </summary>
        private int salt = 0xbeef;

        /// <summary>
        /// Delegate which can accept any math operation. The delegate is used internally in the ModuleFactory class
        /// to allow any math operation to be pulled out of an array (at random) and called for any given random
        /// number generator and a target region.
        /// </summary>
        /// <param name="random">Random number generator which will be used for generating a module.</param>
        /// <param name="region">The area of interest where the module will be used.</param>
        /// <returns>A module object, which could be a basic module like a sinewave, or combination of modules.</returns>
        private delegate IModule MathModuleCreator(Random random, RectangleF region);

        /// <summary>
        /// Generates a tree of modules which can be used to create an interesting image.
        /// </summary>
        /// <param name="seed">Seed for the random number generator. Allows repeatability of generated output.</param>
        /// <param name="region">The area of interest in a logical coordinate system of the generated module. </param>
        /// <returns>Module which can be used reliablyto generate an image.</returns>
        public IModule GetModule(int seed, RectangleF region)
        {
            // XOR with the salt decorrelates this generator from other Random instances built from
            // the same seed, such as the palette and renderer factories that receive the same
            // image seed. The same seed always yields the same module tree.
            var randomNumberGenerator = new Random(seed ^ salt);
            var mathOperationSource = new MathModuleCreator[] {
                SinewaveCreator,
                DistanceCreator,
                GaussianCreator,
                PerlinCreator
            };

            // Random.Next excludes its upper bound, so between 2 and 5 modules are summed.
            var operationCount = randomNumberGenerator.Next(2, 6);
            var modules = new List<IModule>();
            for (int operationIndex = 0; operationIndex < operationCount; operationIndex++ )
            {
                // The draws happen in a fixed order, so reordering calls here or inside any
                // creator changes every image produced from an existing seed.
                var randomOperationIndex = randomNumberGenerator.Next(0, mathOperationSource.Length);
                var mathOperation = mathOperationSource[randomOperationIndex];
                var module = mathOperation(randomNumberGenerator, region);
                modules.Add(module);
            }

            return Add(modules);
        }

        /// <summary>
        /// Generates a random sinewave module.
        /// </summary>
        /// <param name="random">Random number generator used to generate the module.</param>
        /// <param name="region">The area of interest.</param>
        /// <returns>A random sinewave module.</returns>
        private IModule SinewaveCreator(Random random, RectangleF region)
        {
            var regionSizeMeasure = RegionSizeMeasure(region);

            // Frequency scales with the region size measure. For the unit region used by Engine,
            // the measure is 1, so the frequency lies between 0.1 and 50.
            var minimumFrequency = regionSizeMeasure * 0.1;
            var maximumFrequency = regionSizeMeasure * 50;
            var minimumX = region.Left;
            var maximumX = region.Right;
            var minimumY = region.Top;
            var maximumY = region.Bottom;

            var sinewave =
                new Sinewave {
                    Frequency = RandomNextDouble(random, minimumFrequency, maximumFrequency),
                    Scale = RandomNextDouble(random, 0.5, 3),
                    X = RandomNextDouble(random, minimumX, maximumX),
                    Y = RandomNextDouble(random, minimumY, maximumY),
                    Z = 0
                };

            return sinewave;
        }

        /// <summary>
        /// Generates a random distance module.
        /// </summary>
        /// <param name="random">Random number generator used to generate the module.</param>
        /// <param name="region">The area of interest.</param>
        /// <returns>A random distance module.</returns>
        private Distance DistanceCreator(Random random, RectangleF region)
        {
            var minimumX = region.Left;
            var maximumX = region.Right;
            var minimumY = region.Top;
            var maximumY = region.Bottom;

            var distance = new Distance();

            var originX = RandomNextDouble(random, minimumX, maximumX);
            var originY = RandomNextDouble(random, minimumY, maximumY);
            var originZ = 0;
            distance.SetOrigin(originX, originY, originZ);

            return distance;
        }

        /// <summary>
        /// Generates a random gaussian module.
        /// </summary>
        /// <param name="random">Random number generator used to generate the module.</param>
        /// <param name="region">The area of interest.</param>
        /// <returns>A random gaussian module.</returns>
        private IModule GaussianCreator(Random random, RectangleF region)
        {
            var regionSizeMeasure = RegionSizeMeasure(region);
            // For a unit region, Sigma lies between 0.05 and 0.3 of the region width.
            var minimumSigma = regionSizeMeasure * 0.05;
            var maximumSigma = regionSizeMeasure * 0.3;
            var minimumX = region.Left;
            var maximumX = region.Right;
            var minimumY = region.Top;
            var maximumY = region.Bottom;

            var gaussian =
                new Gaussian {
                    Sigma = RandomNextDouble(random, minimumSigma, maximumSigma),
                    X = RandomNextDouble(random, minimumX, maximumX),
                    Y = RandomNextDouble(random, minimumY, maximumY),
                    Z = 0
                };
            // Scale is tied to Sigma, so the peak is 3 / Sigma. Narrow curves therefore peak
            // higher: Sigma 0.05 gives a peak of 60, and Sigma 0.3 gives a peak of 10.
            gaussian.Scale = 3.0 / gaussian.Sigma;

            return gaussian;
        }

        /// <summary>
        /// Generates a random perlin noise module.
        /// </summary>
        /// <param name="random">Random number generator used to generate the module.</param>
        /// <param name="region">The area of interest.</param>
        /// <returns>A random perlin noise module.</returns>
        private IModule PerlinCreator(Random random, RectangleF region)
        {
            var regionSizeMeasure = RegionSizeMeasure(region);
            var minimumFrequency = regionSizeMeasure * 0.1;
            var maximumFrequency = regionSizeMeasure * 10;

            var perlin =
                new Perlin {
                    Seed = random.Next(),
                    NoiseQuality = NoiseQuality.High,
                    Frequency = RandomNextDouble(random, minimumFrequency, maximumFrequency)
                };

            // Limit octaves based on image size and requested frequency value.
            var maximumOctaves = Math.Min(5,
                Convert.ToInt32((regionSizeMeasure * 10) / perlin.Frequency));
            // Random.Next excludes the upper bound, so the count lies between 1 and maximumOctaves
            // - 1. When the frequency is near 10 times the measure, maximumOctaves is 1 and
            // Next(1, 1) returns 1. Next throws ArgumentOutOfRangeException if the cap falls below
            // 1.
            perlin.OctaveCount = random.Next(1, maximumOctaves);

            perlin.Lacunarity = RandomNextDouble(random, 0.1, 5.0);
            perlin.Persistence = RandomNextDouble(random, 0.1, 5.0);

            return perlin;
        }

        /// <summary>
        /// Provides the next random number as a double precision floating point value.
        /// </summary>
        /// <param name="random">Random number generator used to generate the value.</param>
        /// <param name="min">Minimum value that can be returned.</param>
        /// <param name="max">Maximum value that can be returned.</param>
        /// <returns>A random number where min <= R <= max</returns>
        private static double RandomNextDouble(Random random, double min, double max)
        {
            // NextDouble lies in [0, 1), so the result lies in [min, max) and never reaches max
            // exactly.
            var range = random.NextDouble();
            var scaledRange = range * (max - min);
            return min + scaledRange;
        }

        /// <summary>
        /// Provides a measure of the area of interest. This is defined as the geometric mean of the dimensions as
        /// given in the RectangleF structure. The measure has the same units as the linear dimensions in the rectangle.
        /// </summary>
        /// <param name="region">Area of interest from which the region size measure should be derived.</param>
        /// <returns>Region size measure.</returns>
        private static double RegionSizeMeasure(RectangleF region)
        {
            // For example, a region of 4 by 1 gives a measure of 2.
            return Math.Sqrt(region.Width * region.Height);
        }

        /// <summary>
        /// Returns a single module which is the superposition of all given input modules.
        /// </summary>
        /// <param name="modules">Modules to combine into a single module.</param>
        /// <returns>Sum of all input modules.</returns>
        private static IModule Add(List<IModule> modules)
        {
            // The module's value is the sum of all the components, so its output range grows with
            // the number of modules.
            var superModule = new Add {
                Modules= modules.ToArray()
            };
            return superModule;
        }
    }
}
