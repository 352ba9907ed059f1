using System;

using LibNoise;


namespace SampleImageGenerator.Modules
{
   /// <summary>
   /// Generates the value of a Gaussian function.
   /// </summary>
   /// <remarks>
   /// The equation produced by this module looks like this:
   /// 
   /// f(x,y,z)= scale * e ^ (exponentFactor * ((x - X)^2 + (y - Y)^2 + (z - Z)^2)
   /// 
   /// where exponentFactor = -1 / (2 * sigma^2)
   /// </remarks>
   [Serializable]
   internal class Gaussian : IModule
   {
      /// <summary>
      /// X-centre of the Gaussian distribution, applied to input noisemap points.
      /// </summary>
      public double X { get; set; }
      /// <summary>
      /// Y-centre of the Gaussian distribution, applied to input noisemap points.
      /// </summary>
      public double Y { get; set; }
      /// <summary>
      /// Z-centre of the Gaussian distribution, applied to input noisemap points.
      /// </summary>
      public double Z { get; set; }

      /// <summary>
      /// The scale of the gaussian distribution.
      /// </summary>
      public double Scale { get; set; }
      /// <summary>
      /// The width of the Gaussian distribution.
      /// </summary>
      public double Sigma
      {
         get { return m_sigma; }
         set
         {
            m_sigma = value;
            // The factor is cached here so GetValue avoids a division per sample. Sigma of 0 gives
            // negative infinity, so every point but the exact centre yields 0. Sigma of 2 gives
            // -1/8.
            m_exponentFactor = -1 / (2 * Sigma * Sigma);
         }
      }

      /// <summary>
      /// Default Ctor.
      /// </summary>
      public Gaussian(): base()
      {
         Scale = 1.0;
         // Sigma goes through its setter so the exponent factor is set; skipping this would leave
         // the factor at 0 and make every output equal Scale.
         Sigma = 1.0;
         X = 0;
         Y = 0;
         Z = 0;
      }

      /// <summary>
      /// Produces the outpout value of the Guassnian distribution for a given input.
      /// </summary>
      /// <param name="x">The input x-coord.</param>
      /// <param name="y">The input y-coord.</param>
      /// <param name="z">The input z-coord.</param>
      /// <returns>output value.</returns>
      public double GetValue(double x, double y, double z)
      {
         var dx = x - X;
         var dy = y - Y;
         var dz = z - Z;
         var r_squared = (dx * dx) + (dy * dy) + (dz * dz);
         // The factor is negative for any non-zero sigma, so the value peaks at Scale on the
         // centre and falls toward 0 with distance. With sigma 1 and distance 1, exp(-0.5) is
         // about 0.607.
         var exponent = (m_exponentFactor * r_squared);
         return Scale * Math.Exp(exponent);
      }


      #region Backing Fields

      private double m_sigma;
      private double m_exponentFactor;

      #endregion
   }
}
