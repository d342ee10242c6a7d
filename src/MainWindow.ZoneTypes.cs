/*
 * Declares the nested enumerations that classify an irrigation zone's plants, sprinkler heads, sun
 * exposure, slope and soil, all inside the MainWindow partial class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Welnedor.DataStructures;

namespace Welnedor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public enum PlantTypes
        {
            Grass,
            Planter,
            Shrubs,
            Trees,
        }

        public enum SprinklerTypes
        {
            SingleStreamRotor,
            MultipleStreamRotor,
            FixedSpray,
            Drip,
            Bubbler,
            Microspray,
            PrecisionSeriesNozzle,
            PrecisionRotatingNozzle,

        }

        public enum ExposureTypes
        {
            FullSun,
            /// <summary>
            /// The Description attribute attaches readable text giving the sun and shade split.
            /// Members without one, such as FullSun, have no such text.
            /// </summary>
            [System.ComponentModel.Description("Part Sun - 60% Sun/40% Shade")]
            PartSun,
            [System.ComponentModel.Description("Part Shade - 60% Shade/40% Sun")]
            PartShade,
            FullShade,
        }

        public enum SlopeTypes
        {
            None,
            Low,
            Medium,
            High,
        }

        public enum SoilTypes
        {
            Sand,
            /// <summary>
            /// Loam is the only soil value with a description, which marks it as a mix of sand and
            /// clay.
            /// </summary>
            [System.ComponentModel.Description("Loam - Part Sand/Part Clay")]
            Loam,
            Clay,        
        }

    }
}
