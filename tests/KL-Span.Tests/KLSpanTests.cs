/*
 * Checks that a catalogue row becomes a Wire, that VindUtblTabel.Find_E reads E from a radius
 * table, and that KL_span.CalcSpan gives the expected stagger, forces and c for each span type.
 * Every span comes from the Span helper. It loads the shared H and Fw through LK_SysLoad and then
 * sets R, E and b1. The expected values are the closed-form expressions written out in each test.
 */
using System;
using KLAppGlobal;
using Xunit;

namespace KLAppGlobal.Tests
{
    public class KLSpanTests
    {
        const double H = 20000.0, Fw = 15.0;      // N, N/m

        /// <summary>
        /// Fdmin defaults to 80 N; only NormalOptimal_b2 raises it, to 200 N.
        /// </summary>
        static KL_span Span(double lo, double R, double E, double b1, double Fdmin = 80.0)
        {
            KL_span span = new KL_span();
            span.LK_SysLoad(new OCLSystem { H = H, Fw = Fw, Fdmin = Fdmin, lo = lo });
            span.R = R;
            span.E = E;
            span.b1 = b1;
            return span;
        }

        #region wire catalogue
        [Fact]
        public void WireFromCatalogueRow()
        {
            Wire wire = new Wire(new Create_OCL_wire_Table().DT.Rows.Find("DIN_48_201_95_E_Cu"));

            Assert.Equal("DIN_48_201_95_E_Cu", wire.ID);
            Assert.Equal(19, wire.n);
            Assert.Equal(93.27, wire.A_act);
            Assert.Equal(0.836, wire.m);
            // D in metres is the diameter of a circle whose area is A_act in mm²: 2·√(93.27/π) =
            // 10.898 mm, i.e. 0.010898 m, compared to 9 decimals.
            Assert.Equal(2.0 * Math.Sqrt(93.27 / Math.PI) / 1000.0, wire.D, 9);   // m
        }
        #endregion

        #region wind deflection
        [Theory]
        [InlineData(0, 1500.0, 0.46)]             // between 1000 (0.42) and 2000 (0.50)
        [InlineData(2, 400.0, 0.323)]             // an exact row
        [InlineData(1, 100.0, 0.400)]             // below the smallest radius
        [InlineData(0, -1500.0, 0.46)]            // |R| is looked up
        [InlineData(1, double.PositiveInfinity, 0.50)]   // above the largest: the last row
        [InlineData(7, 3000.0, 0.525)]            // other types take the type-0 table
        public void Find_E(int type, double R, double expected)
        {
            // Results are compared to 9 decimal places; at 1500 m the interpolation lands exactly
            // midway, (0.42 + 0.50) / 2 = 0.46.
            Assert.Equal(expected, VindUtblTabel.Find_E(R, new VindUtblTabel(type)), 9);
        }
        #endregion

        #region span calculation
        [Fact]
        public void NormalOnStraightTrack()
        {
            // R = 1000000 m serves as straight track. With b1 = -0.3 and b2 = 0.3, b1 - b2 = -0.6,
            // so Fd_B1 = 20000·(0.00005 - 0.024)/2 = -239.5 N and Fd_B2 = 240.5 N.
            KL_span span = Span(50.0, 1000000.0, 0.42, -0.3);
            span.CalcSpan("Normal");

            Assert.Equal(50.0, span.a);
            Assert.Equal(0.3, span.b2);                                  // b2max
            Assert.Equal(H * (50.0 / 1.0e6 + 2 * -0.6 / 50.0) / 2, span.Fd_B1, 9);
            Assert.Equal(H * (50.0 / 1.0e6 - 2 * -0.6 / 50.0) / 2, span.Fd_B2, 9);
            // c = a²/(8R) = 2500/8000000 = 0.0003125 m.
            Assert.Equal(50.0 * 50.0 / 8.0e6, span.c, 12);
        }

        [Theory]
        [InlineData(3000.0, 0.3, -0.4 + 1600.0 / 6000.0)]       // between the force lines: B2of_Fd2min_l
        [InlineData(1000000.0, 0.42, 0.4 + 1600.0 / 2.0e6)]    // outside, Ra > 5000: B2of_Fd2min_r
        [InlineData(-1000.0, 0.42, 0.3)]                       // otherwise b2min · sgn
        public void NormalOptimal_b2(double R, double E, double b2)
        {
            // Zero b1 and a 200 N Fdmin on a 40 m span let R and E select among the three b2
            // rules; the first case gives -0.4 + 0.2667 = -0.1333 m.
            KL_span span = Span(40.0, R, E, 0.0, 200.0);
            span.CalcSpan("Normal");

            Assert.Equal(b2, span.b2, 9);
        }

        [Fact]
        public void NormalInCurveIsShortenedByWindDeflection()
        {
            KL_span span = Span(65.0, 1000.0, 0.42, 0.3);
            span.CalcSpan("Normal");

            double Qr = 1.0 / 1000.0 + Fw / H;
            // Qr = 0.001 + 15/20000 = 0.00175, so a = √(2.8558/0.00175) ≈ 40.40 m, well under the
            // 65 m lo.
            double a = Math.Sqrt((4.0 * Math.Sqrt(0.12 * 0.72) + 2.0 * 0.84) / Qr);    // e = E to the right, b2 = B1
            Assert.Equal(a, span.a, 9);
            Assert.True(span.a < 65.0);
            Assert.Equal(-0.3, span.b2);
            Assert.Equal(H * (a / 1000.0 + 2 * 0.6 / a) / 2, span.Fd_B1, 9);
            Assert.Equal(H * (a / 1000.0 - 2 * 0.6 / a) / 2, span.Fd_B2, 9);
            Assert.Equal(a * a / 8000.0, span.c, 9);
        }

        [Theory]
        [InlineData("Normal", 0.3)]
        [InlineData("Veksling", -0.4)]
        [InlineData("Veksl_avspenning", 0.5)]
        public void MirroredCurveGivesMirroredSpan(string type, double b1)
        {
            KL_span right = Span(65.0, 3000.0, 0.55, b1);
            KL_span left = Span(65.0, -3000.0, 0.55, -b1);
            // Only the stagger sign is expected to flip; both forces and c must match the
            // right-hand span.
            left.Mast_zpos = 1.0;
            right.CalcSpan(type);
            left.CalcSpan(type);

            Assert.Equal(-right.b2, left.b2, 12);
            Assert.Equal(right.Fd_B1, left.Fd_B1, 9);
            Assert.Equal(right.Fd_B2, left.Fd_B2, 9);
            Assert.Equal(right.c, left.c, 12);
        }

        [Fact]
        public void JointWithoutOptimumTakesNormalSpan()
        {
            KL_span span = Span(50.0, 1000.0, 0.42, 0.0);           // both priorities fail
            KL_span normal = (KL_span)span.Clone();
            // A clone calculated as "Normal" gives the reference values that the joint span must
            // fall back to.
            span.CalcSpan("Seksjonering");
            normal.CalcSpan("Normal");

            Assert.True(span.a > 0.0);
            Assert.Equal(normal.a, span.a, 12);
            Assert.Equal(normal.b2, span.b2, 12);
            Assert.Equal(normal.Fd_B1, span.Fd_B1, 9);
            Assert.Equal(normal.c, span.c, 12);
        }

        [Theory]
        [InlineData("Veksling", 0.42, 0.2)]
        [InlineData("Seksjonering", 0.55, 0.45)]
        public void JointFirstPriorityKeepsFullSpan(string type, double E, double kt)
        {
            KL_span span = Span(50.0, 1000000.0, E, 0.0);
            span.CalcSpan(type);

            // Ql = 0.000001 - 0.00075 = -0.000749 is negative here, so -2·Ql·E under the square
            // root is positive.
            double Ql = 1.0e-6 - Fw / H;
            Assert.Equal(kt, span.Kt_avst);
            Assert.Equal(50.0, span.a);
            Assert.Equal(-50.0 * 50.0 * Ql / 2.0 - 50.0 * Math.Sqrt(-2.0 * Ql * E), span.b2, 9);
        }

        [Theory]
        [InlineData("Veksl_avspenning", 0.5, 0.3)]           // b1 >= 0.4: b1 - Kt_avst
        [InlineData("Seksj_avspenning", -0.6, -0.15)]        // b1 <= -0.4: b1 + Kt_avst
        [InlineData("Veksl_avspenning", 0.1, 0.1)]
        [InlineData("Veksl_5Spn_avsp", 0.5, -0.3)]           // B1
        [InlineData("Seksj_5Spn_avsp", 0.5, -0.3)]
        public void AnchorTypesTakeWireToMast(string type, double b1, double b1_temp)
        {
            KL_span span = Span(50.0, 1000000.0, 0.42, b1);
            // Mast_zpos 2 and Lu 4 make b2 the full Lu on the positive side for every anchor type.
            // b1_temp moves b1 by Kt_avst only when |b1| reaches 0.4, e.g. 0.5 - 0.2 = 0.3 and
            // -0.6 + 0.45 = -0.15.
            span.Mast_zpos = 2.0;
            span.Lu = 4.0;
            span.CalcSpan(type);

            Assert.Equal(4.0, span.b2);                          // Lu · Sign(Mast_zpos)
            Assert.Equal(b1_temp, span.b1_temp, 12);
        }

        [Theory]
        [InlineData("Veksl_5Spn_2nd", 0.3)]
        [InlineData("Veksl_5Spn_4th", 0.5)]
        [InlineData("Seksj_5Spn_2nd", 0.4)]
        [InlineData("Seksj_5Spn_4th", 0.75)]
        public void FiveSpanTypesSetStaggerBySide(string type, double b2)
        {
            KL_span span = Span(50.0, -1000000.0, 0.42, 0.0);
            span.CalcSpan(type);

            Assert.Equal(b2, span.b2, 12);                       // -b2 · sgn, sgn = -1
        }

        [Theory]
        [InlineData("Veksl_5Spn_3rd", -0.3, -0.3, 0.2)]      // b1_temp = B1
        [InlineData("Seksj_5Spn_3rd", 0.0, -0.4, 0.45)]
        public void FiveSpanThirdSpan(string type, double b1_temp, double b2, double kt)
        {
            KL_span span = Span(50.0, 1000000.0, 0.42, 0.0);
            span.CalcSpan(type);

            // For Veksl_5Spn_3rd: 2·(0.42 + 0.3 - 0.2)/0.000751 = 1384.8, so a ≈ 74.43 m, longer
            // than the 50 m lo.
            double a = 2.0 * Math.Sqrt(2.0 * (0.42 - b2 - kt) / (Fw / H + 1.0e-6));
            Assert.Equal(a, span.a, 9);
            Assert.Equal(b2, span.b2, 12);                       // b2 · sgn, sgn = 1
            Assert.Equal(H * (a / 1.0e6 + 2 * (b1_temp - b2) / a) / 2, span.Fd_B1, 9);
            // c is the mean of b1_temp and b2 plus a²/(8R).
            Assert.Equal((b1_temp + b2) / 2 + a * a / 8.0e6, span.c, 12);
        }

        [Fact]
        public void UnknownTypeLeavesSpan()
        {
            KL_span span = Span(50.0, 1000000.0, 0.42, -0.3);
            span.CalcSpan("Normal");
            // The unknown type must leave the earlier "Normal" results in place, so the
            // straight-track -239.5 N stays.
            span.CalcSpan("Ukjent");

            Assert.Equal(50.0, span.a);
            Assert.Equal(0.3, span.b2);
            Assert.Equal(-239.5, span.Fd_B1, 9);
        }
        #endregion

        #region span copy
        [Fact]
        public void CloneIsIndependent()
        {
            KL_span span = Span(50.0, 1000000.0, 0.42, -0.3);
            KL_span copy = (KL_span)span.Clone();
            // Changing the copy's R and calculating it must not touch the original, whose Fd_B1
            // stays 0 because CalcSpan was never called on it.
            copy.R = 1000.0;
            copy.CalcSpan("Veksl_avspenning");

            Assert.Equal(1000000.0, span.R);
            Assert.Equal(0.3, span.b2);
            Assert.Equal(0.0, span.Fd_B1);
            Assert.Equal(-3.5, copy.b2);
        }
        #endregion
    }
}
