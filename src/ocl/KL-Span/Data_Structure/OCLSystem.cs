namespace KLAppGlobal
{
    #region KL 系统
    // The OCL system values that KL_span.LK_SysLoad reads into each span.
    public class OCLSystem
    {
        public double H;              // 张力 N
        public double Fw;             // 风载 N/m
        public double Fdmin;          // 定位器所需要的水平线张力 N
        /// <summary>
        /// A Normal span keeps a = lo unless wind deflection shortens it.
        /// </summary>
        public double lo;             // Span距离 m
    }
    #endregion
}
