/*
 * Prints the diameters of two wires read from the catalogue table and looks up E for a 1500 m
 * curve radius. It then calculates one span as "Normal" and a clone of it as "Veksl_avspenning".
 * The span gets its system values from LK_SysLoad, then its R, E and b1, before cloning, so both
 * copies start from the same inputs.
 */
using System;
using KLAppGlobal;

namespace KLExample
{
    class Program
    {
        static void Main()
        {
            // wire catalogue
            Create_OCL_wire_Table wires = new Create_OCL_wire_Table();
            foreach (string id in new[] { "AC_120_Cu_ETP", "DIN_48_201_70_BzII" })
            {
                // Rows.Find matches on the table's primary key and returns null when no row has
                // that key.
                Wire wire = new Wire(wires.DT.Rows.Find(id));
                Console.WriteLine("Wire {0}: D = {1:F5} m", wire.ID, wire.D);
            }

            // wind deflection
            double R = 1500.0;                                      // 曲线半径 m
            double E = VindUtblTabel.Find_E(R, new VindUtblTabel(0));
            Console.WriteLine("Find_E(R = {0}) = {1:F3}", R, E);

            // span calculation and copy
            OCLSystem sys = new OCLSystem { H = 20000.0, Fw = 15.0, Fdmin = 80.0, lo = 65.0 };
            KL_span span = new KL_span();
            span.LK_SysLoad(sys);
            span.R = R;
            span.E = E;
            span.b1 = -0.3;
            KL_span anchor = (KL_span)span.Clone();
            span.CalcSpan("Normal");
            anchor.CalcSpan("Veksl_avspenning");
            // s == span compares references, which labels the original span and its clone.
            foreach (KL_span s in new[] { span, anchor })
                Console.WriteLine("{0}: a = {1:F2} m, b2 = {2:F3} m, Fd_B1 = {3:F1} N, Fd_B2 = {4:F1} N, c = {5:F3} m",
                    s == span ? "Normal" : "Veksl_avspenning", s.a, s.b2, s.Fd_B1, s.Fd_B2, s.c);
        }
    }
}
