using System;

using LibNoise;


namespace SampleImageGenerator.Modules
{
   /// <summary>
   /// Generates the value of an sphereical sinewave. 
   /// </summary>
   /// <remarks>
   /// The equation produced by this module looks like this:
   /// 
   /// f(x,y,z) = Scale * sin(frequency * sqrt((x - X)^2 + (y - Y)^2 + (z - Z)^2))
   /// </remarks>
   [Serializable]
   internal class Sinewave : IModule
   {
      /// <summary>
      /// X-offset of the sinewave, applied to input noisemap points.
      /// </summary>
      public double X {get;set;}
      /// <summary>
      /// Y-offset of the sinewave, applied to input noisemap points.
      /// </summary>
      public double Y { get; set; }
      /// <summary>
      /// Z-offset of the sinewave, applied to input noisemap points.
      /// </summary>
      public double Z { get; set; }
      /// <summary>
      /// The frequency of the sinewave.
      /// </summary>
      public double Frequency {get;set;}
      /// <summary>
      /// The scale of the sinewave.
      /// </summary>
      public double Scale {get;set;}

      /// <summary>
      /// Default Ctor.
      /// </summary>
      public Sinewave() : base()
      {
         Frequency = 1.0;
         Scale = 1.0;
         X = 0.0;
         Y = 0.0;
         Z = 0.0;
      }

      /// <summary>
      /// Produces the outpout value of the sinewave for a given input.
      /// </summary>
      /// <param name="x">The input x-coordinate.</param>
      /// <param name="y">The input y-coordinate.</param>
      /// <param name="z">The input z-ccordinate.</param>
      /// <returns>The calculated output value.</returns>
      public double GetValue(double x, double y, double z)
      {
         // Frequency multiplies each offset before the square root, which equals Frequency times
         // the distance for positive frequencies; a negative frequency gives the same output as
         // its absolute value.
         var dx = (x - X) * Frequency;
         var dy = (y - Y) * Frequency;
         var dz = (z - Z) * Frequency;
         // Distance is never negative, so the wave is symmetric around the centre and the output
         // stays within plus or minus Scale. With frequency 1, a point at distance pi/2 gives
         // Scale.
         var distance = Math.Sqrt((dx * dx) + (dy * dy) + (dz * dz));
         return Scale * Math.Sin(distance);
      }
   }
}
