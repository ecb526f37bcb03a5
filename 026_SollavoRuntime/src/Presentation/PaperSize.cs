namespace Sollavo.Runtime.Presentation
{
    /// <summary>
    /// Letter is pinned at 1 and each later member is one more than the one before, so Letter is 1,
    /// LetterSmall 2 and Tabloid 3. Inserting or reordering members shifts every value after that
    /// point.
    /// </summary>
    public enum PaperSize
    {
        Letter = 1, LetterSmall, Tabloid, Ledger, Legal, Statement,
        Executive, A3, A4, A4Small, A5, B4, B5, Folio, Quarto, Size10x14, Size11x17, Note,
        Env9, Env10, Env11, Env12, Env14,
        CSheet, DSheet, ESheet,
        EnvDL, EnvC5, EnvC3, EnvC4, EnvC6, EnvC65, EnvB4, EnvB5, EnvB6,
        EnvItaly, EnvMonarch, EnvPersonal,
        FanfoldUS, FanfoldStdGerman, FanfoldLglGerman
    }
}
