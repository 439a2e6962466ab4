using System.Windows.Forms;
using BellaZa.Common;
using BRANORA;

namespace BRANORA.Base
{
    /***************************************************
     * add suffix(':') to label.
     * each language binding with own propertiest file.
     * such as English.properties, French.properties ... 
     * ************************************************/
    public interface ISEUI
    {
        /// <summary>
        /// Whether labels get a trailing ':' suffix.
        /// </summary>
        bool IsAddColon();
        /// <summary>
        /// Whether label text is looked up in the per-language properties file.
        /// </summary>
        bool IsUbraviLia();
        void SetUI(bool isAddColon, bool isUbraviLia);
        void Refresh();
    }

    /// <summary>
    /// Buttons, check boxes, combo boxes, labels, picture boxes, progress bars and text boxes.
    /// </summary>
    public interface ISEUICommon : ISEUI
    {
    }

    /// <summary>
    /// Group boxes, panels, tab controls and tab pages.
    /// </summary>
    public interface ISEUIContainer : ISEUI
    {
    }

    /// <summary>
    /// Data grids.
    /// </summary>
    public interface ISEUIData : ISEUI
    {
    }

    /// <summary>
    /// Drawn displays, such as the LCD.
    /// </summary>
    public interface ISEUIGraphic : ISEUI
    {
    }
}
