namespace EegBase
{
    /// <summary>
    /// Separator characters that the name and address parsers trim and split on.
    /// </summary>
    public class Constants
    {
        public const char cBEEP = (char)7;
        public const char cTAB = '\t';
        public const char cLF = '\n';
        public const char cCR = '\r';
        public const char cSPACE = ' ';
        public const char cCOMMA = ',';
        public const char cSEMICOLON = ';';
    }
}
