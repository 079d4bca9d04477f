using System;
using System.Collections;
using CS;
using TerrainLib;
using Xunit;

namespace CS.Tests
{
    public class Scratch2Tests
    {
        [Fact]
        public void Scratch2()
        {
            double[] sepL = { -2, -10000 + 100, -2, 10000 + 100 };
            double[] regL = { -7.00000000223607,100,-5,101,-4,101,-0.5,101,0,101,-1.83690953073357E-16,100 };
            double[] regD = { -7.00000000223607,100,-7.00000000223607,100,-7.00000000223607,100 };
            foreach (double[] r in new[] { regL, regD })
            {
                try { Console.WriteLine("pnts " + string.Join(";", MathFunctions.PointOfInterSectionOfTwoLWPolylines(sepL, 0, r, 0))); }
                catch (Exception ex) { Console.WriteLine("EX " + ex); }
            }
        }
    }
}
