/*
 * Models one span of an overhead contact line and computes its length a, the support offsets b1
 * and b2, the dropper forces at both supports, the midspan offset c, and the deviations e_l and
 * e_r. Inputs are public fields (R, E, b1, H, Fw, Fdmin, lo, Mast_zpos, Lu), set directly or
 * partly through LK_SysLoad; CalcSpan then applies a rule chosen by span type. CalcSpan first
 * derives Ra, sgn, Ql, Qr and the B2of_* bounds that Optimal_b2 reads, then writes its results
 * back into fields. Offsets are worked in curve-normalised form through the *_temp fields and sgn.
 */
using System;
using System.Data;

namespace KLAppGlobal
{
    #region KL Sp距离
    /// <summary>
    /// Holds both inputs and results in public fields, so an instance reused for another span keeps
    /// the previous call's values until they are overwritten. Clone gives a separate copy of the
    /// value fields.
    /// </summary>
    public class KL_span
    {
        //****************************************************************************************

        public double lo;             // Span距离 m
        public double Vw;             // 计算风速 Calculated wind speed
        //****************************************************************************************
        //输入
        public double Fw;             // 风载 N/m
        public double Fdmin;          // 定位器所需要的水平线张力 N
        public double H;              // Belastning, Sum av  b1,b2,Ltotal-a     N
        public double R;              // 曲线半径

        /// <summary>
        /// Not set by the constructor, so it stays 0 until assigned. CalcSpan compares deviations
        /// against it and the span-limit formulas use it, so it must be set first.
        /// </summary>
        public double E;              // 支座设计值
        public double Kt_avst_v;      // 交替供电方式的锚段绝缘子距离
        public double Kt_avst_s;      // 分段供电方式的锚段绝缘子距离
        /// <summary>
        /// Set by CalcSpan from Kt_avst_v or Kt_avst_s according to span type; the Normal case does
        /// not use it.
        /// </summary>
        public double Kt_avst;        // 锚段绝缘子距离
        /// <summary>
        /// CalcSpan compares b1_temp with this value to pick the first choice, and several
        /// five-span branches use it directly as b1_temp or b2_temp.
        /// </summary>
        public double B1;             // 中间支座B1
        public double x1;             // DropperPoint on MP Correspond to B1  MP-B1    
        public double x2;             // DropperPoint on MP Correspond to B2   MP-B2

        //中间计算结果
        public double b1;            // 中间支座B1的计算值        mittstøtte1            
        public double b2;            // 中间支座B2的计算值        mittstøtte2 
        /// <summary>
        /// Computed as the mean of the two support offsets plus the curve sag a²/(8·Ra).
        /// </summary>
        public double c;             // Stagger

        //输出 Output
        //由支柱位置序列确定的数据
        public double Mast_zpos;           // 支柱方位系数 =-1 左柱; =1 右柱; =0 两侧支柱
        public double Lu;                  // 支柱距中心线的距离 m

        public string SpennType;           // 计算类型
        public double a;              // Span
        public double Fd_B1;          // 最大吊弦力最大
        public double Fd_B2;          // 最大吊弦力
                                                 // 支柱打击点位置

        //***************************************************
        public double Px1;        // 支柱一吊弦打击点
        public double Py1;
        public double Px2;        // 支座二吊弦打击点
        public double Py2;        

        public DataRow Results; // In this datarow we store our results after each call and these results is stored in datatable afterwards

        //Internal Variables
        private double Ra, Ql, Qr;
        /// <summary>
        /// Math.Sign(R), which is -1, 0 or +1. Multiplying an offset by it mirrors a curve to one
        /// orientation, so the same formulas serve both directions.
        /// </summary>
        public double sgn;        // 曲线半径在定位点左侧为负，在定位点右侧为正；直线区段为正
        public double b1_temp, b2_temp;

        /// <summary>
        /// Reset to ±0.3 at the start of every CalcSpan call; these bound the b2 that Optimal_b2
        /// may return.
        /// </summary>
        private double b2max, b2min;       //  最大和最小的b2_temp
        /// <summary>
        /// Candidate b2 values set by CalcSpan: the _Fd2min pair come from Fdmin, and the _emax
        /// pair from the deviation limit E on the right and left. Optimal_b2 chooses among them.
        /// </summary>
        public double B2of_Fd2min_l, B2of_Fd2min_r, B2of_emax_l, B2of_emax_r;
        /// <summary>
        /// Midspan deviations for the left (Ql) and right (Qr) load cases, written by both force
        /// methods.
        /// </summary>
        public double e_l, e_r;
          //*******************************************************
        //构造
        public KL_span()
        {
            // A radius of 1e6 makes 1/Ra negligible beside Fw/H, so the default behaves like
            // straight track. R must be nonzero, because Ra = 0 makes 1/Ra infinite and sgn 0.
            R = 1000000.0;      // 支座位置计算过程中，R的符号不需要，因此取其绝对值。
            // *****************************************************

            lo = 65.0;
            Fw = 15.0;          // The standard wind load 600 Pa
            Fdmin = 80.0;
            H = 20000.0;
            sgn = 1.0;
            //  统一数据项
            Kt_avst_v = 0.2;
            Kt_avst_s = 0.45;
            Kt_avst = 0;

            // Seeds b1 and b2 symmetrically at -0.3 and +0.3.
            B1 = -0.3;
            b1 = B1;
            b2 = -B1;

            Mast_zpos = -1.0;   //  杆塔位置系数
            Lu = 3.5;           //  针对下锚计算的离线距离

            a = lo;
            SpennType = "Normal";
            Fd_B1 = Fd_B2 = 0.0;
        }

        //*************************************************************************************
        // I need the Spans tab to load the several methods. One of the load methods is this.
        // It loads from OCL system any elements of data that will be neccesary in this class.
        public void LK_SysLoad(OCLSystem sys)
        {
            // Copies only H, Fw, Fdmin and lo. R, E, b1 and the mast fields must still be set
            // separately before CalcSpan.
            H = sys.H;
            Fw = sys.Fw;
            Fdmin = sys.Fdmin;
            lo = sys.lo;          // the spans are all equal
        }

        //**************************************************************************************
        public void CalcSpan(string SpennType)
        {
            // Any SpennType not matched below leaves a, b2 and the forces as the previous call
            // left them; only this prelude's bounds and b1_temp are updated.
            b2max = 0.3;
            b2min = -0.3;
            Ra = Math.Abs(R);
            sgn = Math.Sign(R);
            // With the defaults Ra = 1e6, Fw = 15 and H = 20000, Fw/H = 0.00075, so Ql ≈ -0.000749
            // and Qr ≈ 0.000751. Ql is negative whenever the wind term exceeds 1/Ra, which selects
            // the else-branch below and the square-root form in MaxSpan_emax_l.
            Ql = 1.0 / Ra - Fw / H;
            Qr = 1.0 / Ra + Fw / H;

            b1_temp = b1 * sgn;

            // These bounds use the b1_temp just computed, so b1 and R must be final before
            // CalcSpan runs.
            B2of_Fd2min_r = b1_temp + lo * lo / (2 * Ra) + lo * (2.0 * Fdmin) / (2.0 * H);
            B2of_Fd2min_l = b1_temp + lo * lo / (2 * Ra) - lo * (2.0 * Fdmin) / (2.0 * H);
            B2of_emax_r = Math.Max((b1_temp) - lo * lo * Qr / 2.0 + lo * Math.Sqrt(2.0 * Qr * (E - b1_temp)), b2min);
            if (Ql >= 0.0)
            {
                B2of_emax_l = Math.Min(Math.Max(B2of_Fd2min_l, b2min), b2max);
            }
            else
            {
                B2of_emax_l = Math.Min(b1_temp - lo * lo * Ql / 2.0 - lo * Math.Sqrt(-2.0 * Ql * (E + b1_temp)), b2max);
            }
 
            // *****************   单一计算   ****************************************
            if (SpennType == "Normal")        //  到线路末端吊弦中线支座
            {
                // A positive normalised b1 takes B1 as b2_temp; otherwise Optimal_b2 picks from
                // the bounds computed above.
                if (b1_temp > 0.0)
                    b2_temp = B1; 
                else
                    b2_temp = Optimal_b2();
                b2 = b2_temp * sgn;
                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                return;
            }
            //***********************   锚段  分段关节式绝缘器布置计算 ***********************
            if (SpennType == "Veksling" || SpennType == "Seksjonering")
            {
                if (SpennType == "Veksling")
                    Kt_avst = Kt_avst_v;
                else Kt_avst = Kt_avst_s;

                b1_temp = b1 * sgn;
                bool downdone = false;
                

                // First choice: keep a = lo and solve the left deviation limit for b2. It is
                // accepted only if b2 stays above b2min minus the insulator distance and the
                // right-side deviation, with Kt_avst added, is within E.
                if (b1_temp != B1)   //   第一优先下锚计算
                { 
                    a = lo;
                    b2_temp = b1_temp - a * a * Ql / 2.0 - a * Math.Sqrt(-2.0 * Ql * (E + b1_temp)); 
                     
                        if (b2_temp >= b2min - Kt_avst && Qr * a * a / 8.0 + (b2_temp + b1_temp + 2.0 * Kt_avst) / 2.0 + (b2_temp - b1_temp) * (b2_temp - b1_temp) / (2 * a * a * Qr) <= E)
                        {
                            downdone = true;
                            
                        }
                    
                }


                if (downdone == false) // slut første optimum


                {  //  第二优先计算    （围绕b1_temp两侧对称）
                    // Second choice: the a4, a2, a0 coefficients for the left side and b4, b2, b0
                    // for the right side are combined into temp_E·x² + temp_F·x + temp_G = 0 with
                    // x = a². The span a is the square root of its '+' root.
                    double Coeff_a4 = Ql * Ql;
                    double Coeff_a2 = 4.0 * Ql;
                    double Coeff_a0 = 8.0 * Ql * (b1_temp + E);

                    double Coeff_b4 = Qr * Qr;
                    double Coeff_b2 = 4.0 * Qr;
                    double Coeff_b0 = 8.0 * Qr * (b1_temp + Kt_avst - E);

                    double temp_E = Coeff_a4 * (Coeff_b2 - Coeff_a2) * (Coeff_b2 - Coeff_a2) - Coeff_a2 * (Coeff_b4 - Coeff_a4) * (Coeff_b2 - Coeff_a2) + (Coeff_b4 - Coeff_a4) * (Coeff_b4 - Coeff_a4);
                    double temp_F = -Coeff_a2 * (Coeff_b0 - Coeff_a0) * (Coeff_b2 - Coeff_a2) + Coeff_a0 * (Coeff_b2 - Coeff_a2) * (Coeff_b2 - Coeff_a2) + 2.0 * (Coeff_b0 - Coeff_a0) * (Coeff_b4 - Coeff_a4);
                    double temp_G = (Coeff_b0 - Coeff_a0) * (Coeff_b0 - Coeff_a0);

                    double temp_K_E = -(Coeff_b4 - Coeff_a4) / (Coeff_b2 - Coeff_a2);
                    double temp_K_F = -(Coeff_b0 - Coeff_a0) / (Coeff_b2 - Coeff_a2);

                    try
                    {
                        // Math.Sqrt of a negative argument returns NaN rather than throwing, and
                        // every comparison with NaN is false. So when there is no real root,
                        // downdone stays false and the plain span rule below is used.
                        a = Math.Sqrt((-temp_F + Math.Sqrt(temp_F * temp_F - 4.0 * temp_E * temp_G)) / (2.0 * temp_E));  // dijeste     // roten ur

                        b2_temp = b1_temp + Math.Sqrt(-(temp_K_E * Coeff_a2 + Coeff_a4) * a * a * a * a + (Coeff_a0 - temp_K_F * Coeff_a2) * a * a);

                        // Accepted only when (b2 - b1)/(Q·a) lies in [0, a/2] for both Ql and Qr.
                        if (0.0 <= (b2_temp - b1_temp) / (Ql * a) && (b2_temp - b1_temp) / (Ql * a) <= a / 2.0 && 0.0 <= (b2_temp - b1_temp) / (Qr * a) && (b2_temp - b1_temp) / (Qr * a) <= a / 2.0)
                        {
                            downdone = true;
                            // found optimum                              
                        }
                    }
                    catch { }

                    


                } //  slut på det som inte är nedbterm

                if (downdone == false)       //  两种优先均不满足：按普通跨距计算b2和a
                {
                    b2_temp = Optimal_b2();
                    Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                }

                b2 = b2_temp * sgn;
                // Recomputes the forces with the final a, keeping them consistent whichever of the
                // three paths set a.
                Calc_FdB1_FdB2_c(a, b1_temp, b2_temp);

                return;
            }
            //==========================  末端区段（第一点~第五点） 计算结束  ====================
            //************************* 锚段  分段关节式绝缘器布置计算 *************************
            if (SpennType == "Veksl_avspenning" || SpennType == "Seksj_avspenning")         // 开锚段
            {
                // begge som default kan ta samma formel.. nedan.
                if (SpennType == "Veksl_avspenning")
                    Kt_avst = Kt_avst_v;
                else Kt_avst = Kt_avst_s;

                // A b1 of magnitude 0.4 or more is moved toward the axis by Kt_avst before
                // normalising; smaller magnitudes are used unchanged. For example, b1 = 0.5 in a
                // Veksl span gives b1_temp = (0.5 - 0.2)·sgn = 0.3·sgn.
                if (b1 >= 0.4)
                {
                    b1_temp = (b1 - Kt_avst) * sgn;
                    b2_temp = Optimal_b2();
                }
                else if (b1 <= -0.4)
                {
                    b1_temp = (b1 + Kt_avst) * sgn;
                    b2_temp = Optimal_b2();
                }
                else
                {
                    b1_temp = b1 * sgn;
                    b2_temp = Optimal_b2();
                }
                // b2 becomes the mast offset: -3.5 with the defaults Lu = 3.5 and Mast_zpos = -1,
                // or 0 when Mast_zpos is 0.
                b2 = Lu * Math.Sign(Mast_zpos);          // LU is the mitt of the pole     surely
                // a is found from the shifted b1_temp and Optimal_b2's value. The forces are then
                // recomputed from the actual b1 and the mast offset b2.
                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                Calc_FdB1_FdB2_c(a, b1 * sgn, b2 * sgn);
                return;
            }
            // =======================  五跨 锚段 第二下锚   =================================
            if (SpennType == "Veksl_5Spn_2nd")
            {
                Kt_avst = Kt_avst_v;
                // The stored b2 is fixed here, while a is computed with both offsets at B1.
                b2 = -0.3 * sgn;
                b1_temp = B1;
                b2_temp = B1;


                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                return;
            }
            // =======================  五跨 锚段 第三下锚   =================================
            if (SpennType == "Veksl_5Spn_3rd")
            {
                Kt_avst = Kt_avst_v;
                b2 = -0.3 * sgn;
                b1_temp = B1;
                b2_temp = B1;


                // Fw/H + 1/Ra equals Qr, so a = 2·sqrt(2(E - b2_temp - Kt_avst)/Qr), which lo does
                // not cap. With Qr = 0.000751, E = 0.4, b2_temp = -0.3 and Kt_avst = 0.2 this
                // gives 2·sqrt(0.5·2663) ≈ 73.0. A negative bracket makes a NaN.
                a = 2.0 * Math.Sqrt(2.0 / (Fw / H + 1 / Ra) * (E - b2_temp - Kt_avst));
                Calc_FdB1_FdB2_c(a, b1_temp, b2_temp);
                return;
            }
            // =======================  五跨 锚段 第四下锚   =================================
            if (SpennType == "Veksl_5Spn_4th")
            {
                Kt_avst = Kt_avst_v;
                b2 = -0.5 * sgn;
                // The insulator distance is added after normalising b1, whereas the end-span
                // branches shift b1 before normalising.
                b1_temp = b1 * sgn + Kt_avst;
                b2_temp = B1;


                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                return;
            }
            // =======================  五跨 锚段 开锚处理   =================================
            if (SpennType == "Veksl_5Spn_avsp")
            {
                Kt_avst = Kt_avst_v;
                b2 = Lu * Math.Sign(Mast_zpos);
                b1_temp = B1;
                b2_temp = Optimal_b2();


                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                return;
            }

            // =======================  五跨 分段 第二下锚   =================================
            if (SpennType == "Seksj_5Spn_2nd")
            {
                Kt_avst = Kt_avst_s;
                b2 = -0.4 * sgn;
                b1_temp = b1 * sgn;
                b2_temp = -0.4;


                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                return;
            }
            // =======================  五跨 分段 第三下锚   =================================
            if (SpennType == "Seksj_5Spn_3rd")
            {
                Kt_avst = Kt_avst_s;
                b2 = -0.4 * sgn;
                b1_temp = b1 * sgn;
                b2_temp = -0.4;


                // Algebraically the same as the Veksl third-span formula, since 2H/(Fw + H/Ra) =
                // 2/Qr. Here b2_temp = -0.4 and Kt_avst_s = 0.45, so the bracket is E - 0.05.
                a = 2.0 * Math.Sqrt(2.0 * H / (Fw + H / Ra) * (E - b2_temp - Kt_avst));
                Calc_FdB1_FdB2_c(a, b1_temp, b2_temp);
                return;
            }
            // =======================  五跨 分段 第四下锚   =================================
            if (SpennType == "Seksj_5Spn_4th")
            {
                Kt_avst = Kt_avst_s;
                b2 = -0.75 * sgn;
                b1_temp = b1 * sgn + Kt_avst;
                b2_temp = B1;


                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                return;
            }
            // =======================  五跨 分段 开锚处理   =================================
            if (SpennType == "Seksj_5Spn_avsp")
            {
                Kt_avst = Kt_avst_s;
                b2 = Lu * Math.Sign(Mast_zpos);
                b1_temp = B1;
                b2_temp = Optimal_b2();


                Calc_a_FdB1_FdB2_c(b1_temp, b2_temp);
                return;
            }

        }

        //=============================================================================================================
        // --------------------------------    计算最优的b2 ----------------------------
        public double Optimal_b2()
        {
            // Takes the highest b2 the right deviation allows if it still meets the right Fdmin
            // bound. Failing that, it takes the upper end of the window between the left bounds
            // and the right limit; then, for radii above 5000, the right Fdmin bound; else b2min.
            // It sets the field b2_temp as well as returning it, and reads bounds that only
            // CalcSpan sets.
            if (Math.Min(b2max, B2of_emax_r) >= B2of_Fd2min_r)                                        // 在线索张力计算线内部
                b2_temp = Math.Min(b2max, B2of_emax_r);
            else if (Math.Max(b2min, B2of_emax_l) <= Math.Min(B2of_emax_r, B2of_Fd2min_l))            // 在线索张力计算线之间
                b2_temp = Math.Min(B2of_emax_r, B2of_Fd2min_l);                                              // 选择最优点张力计算线线右侧的点
            else if (Ra > 5000.0)                                                        // 在极限张力线线外部                               
                b2_temp = B2of_Fd2min_r;                                                               // 选择吊弦张力计算线的可行点
            else
                b2_temp = b2min;
            return b2_temp;
        }

        //  ------------------------------------------  计算Span a， b1， b2， c------------------
        public void Calc_a_FdB1_FdB2_c(double bx1, double bx2)
        {
            // Uses the fields b1_temp and b2_temp for the length limits but the parameters for the
            // forces; every caller passes those same fields. Example: with E = 0.4, offsets -0.3
            // and 0.3, and the default Q values, the left and right limits are ≈ 59.6 and 59.5, so
            // a ≈ 59.5.
            a = Math.Min(lo, Math.Min(MaxSpan_emax_l(b1_temp, b2_temp), MaxSpan_emax_r(b1_temp, b2_temp)));  // 最优Span长度

            // With a = 60, bx1 = -0.3, bx2 = 0.3, Ra = 1e6 and H = 20000: Fd_B1 = 20000·(0.00006 -
            // 0.02)/2 ≈ -199.4, and Fd_B2 ≈ 200.6.
            Fd_B1 = (H) * (a / Ra + 2 * (bx1 - bx2) / a) / 2;                         // Fd-B1为a的函数                  
            Fd_B2 = (H) * (a / Ra - 2 * (bx1 - bx2) / a) / 2;                          // Fd-B2为a的函数
            c = (bx1 + bx2) / 2 + a * a / (8 * Ra);                                  // Fd-c为a的函数
            
            // Offset mean plus sag Q·a²/8. With the same numbers, e_r ≈ 0.000751·450 ≈ 0.338 and
            // e_l ≈ -0.337.
            e_l = Ql * a * a / 8.0 + (bx1 + bx2) / 2;
            e_r = Qr * a * a / 8.0 + (bx1 + bx2) / 2;
        }

        /// <summary>
        /// Same formulas as Calc_a_FdB1_FdB2_c, but for a span length the caller has already fixed,
        /// so a is left unchanged.
        /// </summary>
        public void Calc_FdB1_FdB2_c(double a_l, double bx1, double bx2)
        {       // Fd-B1为a_l函数
            Fd_B1 = (H) * (a_l / Ra + 2 * (bx1 - bx2) / a_l) / 2;
            Fd_B2 = (H) * (a_l / Ra - 2 * (bx1 - bx2) / a_l) / 2;                      // Fd-B2为a_l的函数
            c = (bx1 + bx2) / 2 + a_l * a_l / (8 * Ra);                        // Fd-c为a为a_l的函数
            
            e_l = Ql * a_l * a_l / 8.0 + (bx1 + bx2) / 2;
            e_r = Qr * a_l * a_l / 8.0 + (bx1 + bx2) / 2;
        }

        // -----------  
        private double MaxSpan_emax_l(double bx1, double bx2)
        {
            if (Ql >= 0)
            {
                return lo;
            }
            else
            {
                // Only reached when Ql < 0, so dividing by -Ql keeps the quotient's sign. A
                // negative (E + bx1)(E + bx2) gives NaN, which Math.Min then passes on as a.
                return Math.Sqrt((4.0 * Math.Sqrt((E + bx1) * (E + bx2)) + 2.0 * (2.0 * E + bx1 + bx2)) / (-Ql));
            }
        }

        private double MaxSpan_emax_r(double bx1, double bx2)
        {
            // Qr > 0 whenever Fw and H are positive; a negative (E - bx1)(E - bx2) gives NaN here
            // as well.
            return Math.Sqrt((4.0 * Math.Sqrt((E - bx1) * (E - bx2)) + 2.0 * (2.0 * E - bx1 - bx2)) / (Qr));
        }

        private double MaxSpan_Fd2min_l(double bx1, double bx2)
        {
            return Ra / 2 * (2 * Fdmin / H + Math.Sqrt(2 * Fdmin / H * (2 * Fdmin / H) - 8 * (bx1 - bx2) / (Ra)));
        }

        //*******************
             //clone var viktig for å ta ett spann och kopiera, 
             // det är viktigt att inte ta spennen från inparametrarna
             // eftersom de förändras o vi vill ha icke förändrade kvar.
             // ändra direkt i en mask i stället.. eller med hjälp av en temporär.. som tex clonat objekt
        public object Clone()             //  为什么用object类型，而不是span类型（差异：span类型的方法和类只是属性的一个子集，而object不是）
        {
            // MemberwiseClone copies every field. Results is a reference, so the copy shares the
            // same DataRow object.
            return this.MemberwiseClone();
        }
    }
    #endregion
    //****************************************************************************************
}
