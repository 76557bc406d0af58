/*
 * Parses a dot-separated style string and applies its colors, border, font, text style and
 * alignment to WinForms controls or to a grid cell style. Each segment has a fixed index: 0 is the
 * background RGB, 1 the border, 2 the font name and size, 3 the style markers, 4 the text RGB and
 * 5 the alignment or pad width. Segments 0, 1 and 2 and the numeric form of 4 and 5 drop their
 * first six characters before parsing. The panel and container methods read only the first two
 * segments. Null or empty input leaves the control unchanged, or yields a default cell style.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ADD.SchemaDocs.Format
{
    /// <summary>
    /// Holds only static methods; each control method mutates the control it is given and returns
    /// that same instance.
    /// </summary>
    public class StyleControlManager
    {
        /// <summary>
        /// A missing segment throws IndexOutOfRangeException and non-numeric text throws
        /// FormatException, possibly after some properties have already been set.
        /// </summary>
        public static TextBox ApplyStyleTextBox(TextBox control, string styleControl)
        {
            if (!string.IsNullOrEmpty(styleControl))
            {
                string[] split = styleControl.Split('.');
                string[] color = split[0].Split('|');
                // Only the red part carries the six-character prefix; e.g. a segment whose text
                // after that prefix is 12, then |34|56, gives RGB (12, 34, 56). A value outside 0
                // to 255 makes FromArgb throw ArgumentException.
                Color colorFondo = Color.FromArgb(int.Parse(color[0].Remove(0, 6)),
                                                  int.Parse(color[1]), int.Parse(color[2]));

                string borderStyleTextBox = split[1].Remove(0, 6);
                // Any text after the prefix means a single-line border, whatever it says; only a
                // segment of exactly six characters gives no border, and a shorter one makes
                // Remove throw.
                BorderStyle bordeTipoTextBox = borderStyleTextBox.Length > 0 ? BorderStyle.FixedSingle : BorderStyle.None;


                string[] fuente = split[2].Split('|');
                // The size is the part after '|' and is parsed with the current culture; because
                // the whole string was split on '.', the size cannot contain a '.' decimal
                // separator.
                Font fuenteTextBox = new Font(fuente[0].Remove(0, 6), float.Parse(fuente[1]));
                string[] styleForeColor = split[4].Split('|');

                // XOR adds each marked style to the regular font built above; each using disposes
                // the previous Font only after its replacement has been built from it, so only the
                // final font stays alive. Contains is case-sensitive.
                if (split[3].Contains("Bold"))
                {
                    using (Font anterior = fuenteTextBox) fuenteTextBox = new Font(anterior, anterior.Style ^ FontStyle.Bold);
                }
                if (split[3].Contains("Italic"))
                {
                    using (Font anterior = fuenteTextBox) fuenteTextBox = new Font(anterior, anterior.Style ^ FontStyle.Italic);
                }
                if (split[3].Contains("Underline"))
                {
                    using (Font anterior = fuenteTextBox) fuenteTextBox = new Font(anterior, anterior.Style ^ FontStyle.Underline);
                }

                control.BackColor = colorFondo;
                control.BorderStyle = bordeTipoTextBox;
                control.Font = fuenteTextBox;
                // The text color uses the same prefix-then-pipes format as the background.
                control.ForeColor = Color.FromArgb(int.Parse(styleForeColor[0].Remove(0, 6)),
                                                   int.Parse(styleForeColor[1]), int.Parse(styleForeColor[2]));

                // An all-digit segment is read as a width: its first six characters are dropped
                // and PadLeft adds leading spaces up to that width, e.g. "7" with width 3 becomes
                // "  7"; longer text is left as is.
                if (split[5].All(char.IsDigit))
                {
                    control.Text = control.Text.PadLeft(int.Parse(split[5].Remove(0, 6)));
                }
                else
                {
                    // The checks run in order and do not stop at a match, so a segment naming
                    // several alignments ends with the last one: Right overrides Center, which
                    // overrides Left.
                    if (split[5].Contains("Left"))
                    {
                        control.TextAlign = HorizontalAlignment.Left;
                    }
                    if (split[5].Contains("Center"))
                    {
                        control.TextAlign = HorizontalAlignment.Center;
                    }
                    if (split[5].Contains("Right"))
                    {
                        control.TextAlign = HorizontalAlignment.Right;
                    }
                }
                return control;
            }
            else
            {
                return control;
            }
        }

        #region Aplicar estilos a los controles

        /// <summary>
        /// Aplica los estilos a el control Panel
        /// </summary>
        /// <param name="control">Control sobre el cual se modificara el control</param>
        /// <param name="styleControl">Metadata de estilos</param>
        /// <returns>Control con mofidicaciones de estilo</returns>
        public static Panel ApplyStylePanel(Panel control, String styleControl)
        {
            // Needs only the background and border segments; any later segments are ignored.
            if (!String.IsNullOrEmpty(styleControl))
            {
                String[] split = styleControl.Split('.');
                String[] color = split[0].Split('|');
                Color colorFondo = Color.FromArgb(int.Parse(color[0].Remove(0, 6)),
                                                  int.Parse(color[1]), int.Parse(color[2]));

                String bordeStylePanel = split[1].Remove(0, 6);
                BorderStyle bordeTipo = bordeStylePanel.Length > 0 ? BorderStyle.FixedSingle : BorderStyle.None;

                control.BackColor = colorFondo;
                control.BorderStyle = bordeTipo;
                return control;
            }
            else
            {
                return control;
            }
        }

        /// <summary>
        /// Aplica los estilos a el control TableLayoutPanel
        /// </summary>
        /// <param name="control">Control sobre el cual se modificara el control</param>
        /// <param name="styleControl">Metadata de estilos</param>
        /// <returns>Control con mofidicaciones de estilo</returns>
        public static TableLayoutPanel ApplyStyleContainer(TableLayoutPanel control, String styleControl)
        {
            // Same two-segment parse as ApplyStylePanel, applied to a TableLayoutPanel.
            if (!String.IsNullOrEmpty(styleControl))
            {
                String[] split = styleControl.Split('.');
                String[] color = split[0].Split('|');
                Color colorFondo = Color.FromArgb(int.Parse(color[0].Remove(0, 6)),
                                                  int.Parse(color[1]), int.Parse(color[2]));

                String bordeStyleContainer = split[1].Remove(0, 6);
                BorderStyle bordeTipo = bordeStyleContainer.Length > 0 ? BorderStyle.FixedSingle : BorderStyle.None;

                control.BackColor = colorFondo;
                control.BorderStyle = bordeTipo;
                return control;
            }
            else
            {
                return control;
            }
        }

        /// <summary>
        /// Aplica los estilos hacia la columna de grid
        /// </summary>
        /// <param name="styleControl">Formato del campo</param>
        /// <returns>Metadata que detalla el estilo completo</returns>
        public static DataGridViewCellStyle ApplyStyleGridColumn(String styleControl)
        {
            // A new style is returned even for null or empty input, so callers always get a
            // non-null object, holding default values in that case.
            DataGridViewCellStyle columnStyle = new DataGridViewCellStyle();

            if (!String.IsNullOrEmpty(styleControl))
            {
                String[] split = styleControl.Split('.');
                String[] color = split[0].Split('|');
                int red = int.Parse(color[0].Remove(0, 6));
                int green = int.Parse(color[1]);
                int blue = int.Parse(color[2]);

                String estilobordeCelda = split[1].Remove(0, 6);

                String[] fuente = split[2].Split('|');
                Font fuenteCelda = new Font(fuente[0].Remove(0, 6), float.Parse(fuente[1]), FontStyle.Bold, GraphicsUnit.Point, 0);
                String[] colorLetra = split[4].Split('|');

                // Each using disposes the previous font once the toggled replacement exists.
                if (split[3].Contains("Bold"))
                {
                    using (Font anterior = fuenteCelda) fuenteCelda = new Font(anterior, anterior.Style ^ FontStyle.Bold);
                }
                if (split[3].Contains("Italic"))
                {
                    using (Font anterior = fuenteCelda) fuenteCelda = new Font(anterior, anterior.Style ^ FontStyle.Italic);
                }
                if (split[3].Contains("Underline"))
                {
                    using (Font anterior = fuenteCelda) fuenteCelda = new Font(anterior, anterior.Style ^ FontStyle.Underline);
                }

                columnStyle.BackColor = Color.FromArgb(red, green, blue);
                columnStyle.Font = fuenteCelda;
                // The byte casts wrap values before FromArgb, e.g. 300 becomes 44, so an
                // out-of-range text color does not throw here the way the background does.
                columnStyle.ForeColor = Color.FromArgb((byte)int.Parse(colorLetra[0].Remove(0, 6)),
                                                       (byte)int.Parse(colorLetra[1]), (byte)int.Parse(colorLetra[2]));

                // A numeric last segment sets no alignment, since cells have no padding step;
                // otherwise the last matched name wins, always in the Middle row.
                if (!split[5].All(char.IsDigit))
                {
                    if (split[5].Contains("Left"))
                    {
                        columnStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    }
                    if (split[5].Contains("Center"))
                    {
                        columnStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }
                    if (split[5].Contains("Right"))
                    {
                        columnStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }
            }
            return columnStyle;
        }

        #endregion
    }
}
