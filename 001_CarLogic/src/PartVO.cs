    /// <summary>
    /// Plain part record of ids, numbers, names and sprite names, with no methods.
    /// </summary>
    public class PartVO
    {
        public int pid;
        public int type;
        public int pvalue;
        public string pname;
        public int pnumber;
        public string nameSpriteName;
        public string iconSpriteName;
        public int subType;
    }
