namespace Mellelix.CommonUtilities
{
    /// <summary>
    /// Kinds for DOTemplateField.TemplateType, numbered from 1; 0 names none.
    /// </summary>
    public enum TemplateTypes
    {
        Email = 1,
        Label = 2
    }
}
