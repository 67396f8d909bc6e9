/*
 * Supplies the fixed data tables used by the contact-line calculations: a keyed table of conductor
 * properties, a class that reads one row of it into typed fields, and per-type tables of radius
 * against E with a lookup that interpolates between rows. Create_OCL_wire_Table defines twelve
 * columns, and their order must match the positions the Wire constructor reads, so a column added
 * or moved in one place must be mirrored in the other. VindUtblTabel fills its two-column table
 * once in its constructor, chosen by the type code, and Find_E then only reads it.
 */
using System;
using System.Linq;
using System.Data;

namespace KLAppGlobal
{
    // ==========================   线索类  ================================
    #region 架空导线

    public class Wire
    {
       public string ID;			// 线型
       public int n;		        // 单线根数
       public double A_nom;		    // 标称截面积  (mm^2)
       public double A_act;		    // 实际截面积  (mm^2)
       /// <summary>
       /// Not read from the row; the constructor derives it as the diameter of a circle of area
       /// A_act, converted from mm to m by the factor 0.001. For A_act = 80 mm^2 the radius is
       /// sqrt(80/π) ≈ 5.05 mm, so D ≈ 0.0101 m.
       /// </summary>
       public double D;			    // 导线直径  (m)
       public double r;			    // 线索电阻系数  (Ohm/m)
       public double m;		        // 线密度 （kg/m）
       public double w;             // 承力索、弹性吊索比载    (N/m)
       public double sigma_min;		// 最小允许应力  (N/mm^2)
       public double sigma_per;		// 平均运行应力  (N/mm^2)
       public double F_per;		    // 平均运行张力   （N/m）
       public double E_mod;  		// 模量  (MPa)
       public double C_drag;		// 风载系数
          /// <summary>
          /// Reads columns by position 0 to 11, not by name, so it relies on the column order set
          /// up in Create_OCL_wire_Table. Each unboxing cast needs the stored value to be exactly
          /// that type, which the typed columns of that table give; a DBNull cell throws
          /// InvalidCastException.
          /// </summary>
          public Wire(DataRow row)
        {
            ID = (string)row[0];
            // The strand column is typed int, so this unbox matches; every other numeric column is
            // double.
            n = (int)row[1];
            A_nom = (double)row[2];
            A_act = (double)row[3];
            r = (double)row[4];
            m = (double)row[5];
            w = (double)row[6];
            sigma_min = (double)row[7];
            sigma_per = (double)row[8];
            F_per = (double)row[9];
            E_mod = (double)row[10];
            C_drag = (double)row[11];

            // the diameter of the wire is not included in the wire table of legacy data. I therefor cache this info on construction
            //  from the cross section data of the wire. i assume that the diameter is circular.
            D = 2.0 * Math.Sqrt(A_act / Math.PI) * 0.001;
        }
    }
    #endregion

    // ==========================   线索类表格  ================================
    #region ExemplarWireTable


    public class Create_OCL_wire_Table
    {
        /// <summary>
        /// Filled completely by the constructor; its rows have the layout that the Wire constructor
        /// expects.
        /// </summary>
        public DataTable DT = new DataTable();

        public Create_OCL_wire_Table()
        {
            // The order here fixes the indices Wire reads: 0 ID, 1 strand count, 2 and 3 nominal
            // and actual area, 4 resistance, 5 mass, 6 w, 7 to 9 stresses and tension, 10 modulus,
            // 11 drag coefficient.
            DT.Columns.Add(new DataColumn("Wire ID", typeof(string)));
            DT.Columns.Add(new DataColumn("No. of Strands", typeof(int)));
            DT.Columns.Add(new DataColumn("A_nom", typeof(double)));
            DT.Columns.Add(new DataColumn("A_act", typeof(double)));
            DT.Columns.Add(new DataColumn("r", typeof(double)));
            DT.Columns.Add(new DataColumn("m", typeof(double)));
            DT.Columns.Add(new DataColumn("w", typeof(double)));
            DT.Columns.Add(new DataColumn("σ_min", typeof(double)));
            DT.Columns.Add(new DataColumn("σ_per", typeof(double)));
            DT.Columns.Add(new DataColumn("F_per", typeof(double)));
            DT.Columns.Add(new DataColumn("E_mod", typeof(double)));
            DT.Columns.Add(new DataColumn("C_drag", typeof(double)));      
            // With Wire ID as the primary key, adding a row whose ID already exists throws
            // ConstraintException, and a row can be fetched with DT.Rows.Find(id).
            DT.PrimaryKey = new DataColumn[] { (DT.Columns["Wire ID"]) };          //  获得DataColumn

            
            // Contact wires
            object[] wireRows = new object[] {
                new object[]{"AC_80_Cu_ETP",1,80,80,0.000199,0.717,7.034,355,170.1,13.6,100,1},
                new object[]{"AC_100_Cu_ETP",1,100,100,0.000159,0.896,8.79,355,170.1,13.6,100,1},
                new object[]{"AC_107_Cu_ETP",1,107,107,0.000149,0.959,9.408,355,170.1,13.6,100,1},
                new object[]{"AC_120_Cu_ETP",1,120,120,0.000133,1.075,10.55,355,170.1,13.6,100,1},
                new object[]{"AC_150_Cu_ETP",1,150,150,0.000106,1.344,13.18,355,170.1,13.6,100,1},
               
                
                new object[]{"AC_80_CuAg",1,80,80,0.000199,0.717,7.034,355,170.1,13.6,100,1},
                new object[]{"AC_100_CuAg",1,100,100,0.000159,0.896,8.79,355,170.1,13.6,100,1},
                new object[]{"AC_107_CuAg",1,107,107,0.000149,0.959,9.408,355,170.1,13.6,100,1},
                new object[]{"AC_120_CuAg",1,120,120,0.000133,1.075,10.55,355,170.1,13.6,100,1},
                new object[]{"AC_150_CuAg",1,150,150,0.000106,1.344,13.18,355,170.1,13.6,100,1},


                new object[]{"AC_80_CuMg",1,80,80,0.000199,0.717,7.034,355,170.1,13.6,100,1},
                new object[]{"AC_100_CuMg",1,100,100,0.000159,0.896,8.79,355,170.1,13.6,100,1},
                new object[]{"AC_107_CuMg",1,107,107,0.000149,0.959,9.408,355,170.1,13.6,100,1},
                new object[]{"AC_120_CuMg",1,120,120,0.000133,1.075,10.55,355,170.1,13.6,100,1},
                new object[]{"AC_150_CuMg",1,150,150,0.000106,1.344,13.18,355,170.1,13.6,100,1},

                new object[]{"AC_80_CuSn",1,80,80,0.000199,0.717,7.034,355,170.1,13.6,100,1},
                new object[]{"AC_100_CuSn",1,100,100,0.000159,0.896,8.79,355,170.1,13.6,100,1},
                new object[]{"AC_107_CuSn",1,107,107,0.000149,0.959,9.408,355,170.1,13.6,100,1},
                new object[]{"AC_120_CuSn",1,120,120,0.000133,1.075,10.55,355,170.1,13.6,100,1},
                new object[]{"AC_150_CuSn",1,150,150,0.000106,1.344,13.18,355,170.1,13.6,100,1},
                
                
                //  Messenger wires
                
                new object[]{"DIN_48_201_50_E_Cu",19,50,48.35,0.000360,0.433,4.247,401,170.1,13.6,100,1},
                new object[]{"DIN_48_201_70_E_Cu",19,70,65.81,0.000271,0.59,5.788,401,170.1,13.6,100,1},            
                new object[]{"DIN_48_201_95_E_Cu",19,95,93.27,0.000191,0.836,8.201,401,170.1,13.6,100,1},
                new object[]{"DIN_48_201_120_E_Cu",19,120,116.99,0.000153,1.048,10.28,401,170.1,13.6,100,1},            
                new object[]{"DIN_48_201_150_E_Cu",19,150,150.00,0.000121,1.344,13.18,401,170.1,13.6,100,1},
                new object[]{"DIN_48_201_240_E_Cu",61,240,242.54,0.000069,2.173,21.32,401,170.1,13.6,100,1},

                new object[]{"DIN_48_201_50_BzII",19,50,48.35,0.000561,0.433,4.248,587,170.1,13.6,100,1},
                new object[]{"DIN_48_201_70_BzII",19,70,65.81,0.000422,0.59,5.788,587,170.1,13.6,100,1},
                new object[]{"DIN_48_201_95_BzII",19,95,93.27,0.000298,0.836,8.201,587,170.1,13.6,100,1},
                new object[]{"DIN_48_201_120_BzII",19,120,116.99,0.000237,1.048,10.28,587,170.1,13.6,100,1},
                new object[]{"DIN_48_201_150_BzII",19,150,150.00,0.000189,1.344,13.18,587,170.1,13.6,100,1},
                new object[]{"DIN_48_201_240_BzII",61,240,242.54,0.000069,2.173,21.32,587,170.1,13.6,100,1}
            };

            // Rows.Add(object[]) fills columns in array order. Integer literals such as 80 are
            // converted to double when stored in the double columns, so Wire's (double) casts
            // succeed.
            foreach (object[] wire in wireRows)
                DT.Rows.Add(wire);
        }
    }
    #endregion

    // ==========================   摆动管道表绝缘子（风偏移距离）  ================================
    #region Vindutbule_isolator


    public class VindUtblTabel
    {
        /// <summary>
        /// Two columns, radius and E, with rows added in ascending radius; Find_E depends on that
        /// order.
        /// </summary>
        public DataTable DT = new DataTable();

        /// <summary>
        /// Types 2 and 1 select their own tables; any other value, 0 included, falls through to the
        /// last table.
        /// </summary>
        public VindUtblTabel(int Type)          //  制定偏移表，0代表为协议，1代表为日本道铁列车，2代表为中国铁道
        {
            DT.Columns.Add(new DataColumn("Radius(m)", typeof(double)));
            DT.Columns.Add(new DataColumn("E(cm)", typeof(double)));

            if (Type ==2)                
            {
                // The final row's very large radius acts as an upper bound, so every practical
                // radius falls inside the table.
                object[] vind_E2 = new object[] {
                new object[]{250, 0.319},
                new object[]{400,0.323},
                new object[]{700, 0.326},
                new object[]{1000, 0.326},
                new object[]{2000, 0.328},
                new object[]{10000, 0.400},
                new object[]{100000000, 0.400},
                                                   };
                foreach (object[] row in vind_E2)
                    DT.Rows.Add(row);
            }
            else if (Type == 1)          
            {
                object[] vind_E1 = new object[] {
                new object[]{180, 0.400},
                new object[]{300,0.430},
                new object[]{600, 0.430},
                new object[]{700, 0.440},
                new object[]{900, 0.440},
                new object[]{1000, 0.450},
                new object[]{2000, 0.450},
                new object[]{3000, 0.50},
                new object[]{100000000, 0.50}
                                                   };
                foreach (object[] row in vind_E1)
                    DT.Rows.Add(row);
            }
            else          
            {
                object[] vind_E0 = new object[] {
                new object[]{180, 0.420},
                new object[]{1000,0.420},
                new object[]{2000, 0.500},
                new object[]{4000, 0.550},
                new object[]{100000000, 0.550},
                                                   };
                foreach (object[] row in vind_E0)
                    DT.Rows.Add(row);
            }
        }
        //**************************************
        // Vind table with E values                                
        public static double Find_E(double R, VindUtblTabel tempDT)           //  这是当地E值与E表的比较方法：R为当地半径，tempDT为E表类
            {
                // Stays 0 only if the table has no rows, because the loop then never runs.
                double E = 0;                // 初始化E表的下限值=0               
                // Curve direction is ignored, so R = -1500 and R = 1500 give the same E.
                double temp_R = Math.Abs(R);               //  半径的绝对值应与E表的行数值比较

                // Each pass tests the branches in order. A radius below the first row or above the
                // last is clamped to that end row. For an in-between radius, only the pass whose
                // interval contains it writes E. The short-circuit && keeps row i+1 from being
                // read on the last pass, because a radius above the last row has already been
                // caught by the clamp branch.
                for (int i = 0; i < tempDT.DT.Rows.Count; i++)          //  使用for循环比较 
                {
                    if (temp_R <= (double)tempDT.DT.Rows[0][0])        //  小于最小半径时        
                        E = (double)tempDT.DT.Rows[0][1];  

                    else if (temp_R == (double)tempDT.DT.Rows[i][0])      //  等于已有半径时                             
                        E = (double)tempDT.DT.Rows[i][1];    
                    else if (temp_R >= (double)tempDT.DT.Rows[tempDT.DT.Rows.Count - 1][0])       // 半径大于最大半径时                                                                                                                                         
                        E = (double)tempDT.DT.Rows[tempDT.DT.Rows.Count - 1][1];                 //  按最后一行的值取                              

                    //********** 同行数内填充原则     
                    else if ((temp_R > (double)tempDT.DT.Rows[i][0]) && (temp_R < (double)tempDT.DT.Rows[i + 1][0]))             //  比较相邻的两个半径     
                        E = (double)tempDT.DT.Rows[i][1] + ((double)tempDT.DT.Rows[i + 1][1] - (double)tempDT.DT.Rows[i][1]) *
                                 (temp_R - (double)tempDT.DT.Rows[i][0]) / ((double)tempDT.DT.Rows[i + 1][0] - (double)tempDT.DT.Rows[i][0]);

                    }           // 输出第E表中相近的或相等的值给类
                // Example with type 0: R = 1500 lies between 1000 (0.420) and 2000 (0.500), so E =
                // 0.420 + 0.080 × 500 / 1000 = 0.460. R = 100 returns 0.420, and R = 1000 matches
                // a row exactly.
                return E;
             }
        }
    #endregion

    
    //***********************************************
}
