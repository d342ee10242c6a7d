/*
 * Builds the WPF tiles for a horizontal row of zones: a filled tile for a real zone and a gray
 * placeholder tile for an empty slot. Both kinds use the same width and left-margin formula, so
 * tile i sits at the same x position whichever kind it is. A zone tile stacks a colored button,
 * five 70-by-70 attribute images and the zone name, with a transparent button on top that reports
 * clicks to MainWindow.SetSelectedZone. The zone and its grid are linked both ways, through the
 * grid's Tag and the zone's ContainingGrid.
 */
namespace Welnedor.Factories
{
	#region Using Directives

	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Effects;
	using System.Windows.Media.Imaging;
	using System.Windows.Shapes;
	using Welnedor.DataStructures;
	using Welnedor.Tools;

	#endregion

	public static class ZoneGridFactory
	{
		#region Public Instance Methods

		public static Grid CreateZoneGrid(int index, Zone newZone)
		{
			var zoneGrid = new Grid();

			// The Tag lets code that holds only the grid find its zone.
			zoneGrid.Tag = newZone;
			zoneGrid.Focusable = false;

			var dropShadow = new DropShadowEffect();
			// A zero depth with a blur makes the shadow an even glow around the tile rather than
			// an offset shadow.
			dropShadow.ShadowDepth = 0;
			dropShadow.BlurRadius = 10;
			dropShadow.Color = Brushes.WhiteSmoke.Color;
			zoneGrid.Effect = dropShadow;

			zoneGrid.Width = ZoneWidth;
			// The left margin places tiles side by side with a 5-unit gap: tile 0 starts at 5, and
			// tile 2 at 99*2 + 3*5 = 213.
			zoneGrid.Margin = new Thickness((ZoneWidth * index) + ((index + 1) * ZoneButtonOffset), 4, 0, 8);
			zoneGrid.HorizontalAlignment = HorizontalAlignment.Left;

			var bigButton = new Button();
			bigButton.Name = ZoneBigButtonName;
			bigButton.Margin = new Thickness(9, 2, 9, 2);

			var colorBrush = new SolidColorBrush();
			// Stations 1 to 12 each get a fixed color; any other station number leaves the brush
			// at its default color.
			switch(newZone.Station)
			{
			case 1:
				colorBrush.Color = Color.FromArgb(255, 209, 134, 41);
				break;
			case 2:
				colorBrush.Color = Color.FromArgb(255, 41, 209, 77);
				break;
			case 3:
				colorBrush.Color = Color.FromArgb(255, 221, 232, 53);
				break;
			case 4:
				colorBrush.Color = Color.FromArgb(255, 58, 58, 58);
				break;
			case 5:
				colorBrush.Color = Color.FromArgb(255, 187, 255, 0);
				break;
			case 6:
				colorBrush.Color = Color.FromArgb(255, 112, 128, 144);
				break;
			case 7:
				colorBrush.Color = Color.FromArgb(255, 238, 130, 238);
				break;
			case 8:
				colorBrush.Color = Color.FromArgb(255, 41, 209, 205);
				break;
			case 9:
				colorBrush.Color = Color.FromArgb(255, 209, 41, 154);
				break;
			case 10:
				colorBrush.Color = Color.FromArgb(255, 156, 209, 41);
				break;
			case 11:
				colorBrush.Color = Color.FromArgb(255, 41, 209, 120);
				break;
			case 12:
				colorBrush.Color = Color.FromArgb(255, 41, 66, 209);
				break;
			}
			bigButton.Background = colorBrush;

			zoneGrid.Children.Add(bigButton);
			bigButton.IsTabStop = false;

			newZone.GridIndex = index - 5;
			
			var path = new Path();
			path.Stroke = Brushes.DarkGray;
			path.StrokeThickness = 1;
			zoneGrid.Children.Add(path);

			var exposureImage = new Image();
			exposureImage.Name="exposure";
			// Each attribute enum is cast to int and passed to a MainWindow helper whose string
			// becomes the file name under Resources; all five images share one cell and the same
			// size.
			exposureImage.Source = new BitmapImage(new Uri("Resources/" + MainWindow.getExposureImage((int)newZone.Exposure), UriKind.Relative));
			exposureImage.Stretch = Stretch.Fill;
			exposureImage.Height = 70;
			exposureImage.Width = 70;
			zoneGrid.Children.Add(exposureImage);

			var plantImage = new Image();
            plantImage.Name="plant";
			plantImage.Source = new BitmapImage(new Uri("Resources/" + MainWindow.getPlantImage((int)newZone.Plant), UriKind.Relative));
			plantImage.Stretch = Stretch.Fill;
			plantImage.Height = 70;
			plantImage.Width = 70;
			zoneGrid.Children.Add(plantImage);

			var soilImage = new Image();
            soilImage.Name="soil";
			soilImage.Source = new BitmapImage(new Uri("Resources/" + MainWindow.getSoilImage((int)newZone.Soil), UriKind.Relative));
			soilImage.Stretch = Stretch.Fill;
			soilImage.Height = 70;
			soilImage.Width = 70;
			zoneGrid.Children.Add(soilImage);

			var sprinklerImage = new Image();
            sprinklerImage.Name="sprinkler";
			sprinklerImage.Source = new BitmapImage(new Uri("Resources/" + MainWindow.getSprinklerImage((int)newZone.Sprinkler), UriKind.Relative));
			sprinklerImage.Stretch = Stretch.Fill;
			sprinklerImage.Height = 70;
			sprinklerImage.Width = 70;
			zoneGrid.Children.Add(sprinklerImage);

			var slopeImage = new Image();
            slopeImage.Name = "slope";
			slopeImage.Source = new BitmapImage(new Uri("Resources/" + MainWindow.getSlopeImage((int)newZone.Slope), UriKind.Relative));
			slopeImage.Stretch = Stretch.Fill;
			slopeImage.Height = 70;
			slopeImage.Width = 70;
			zoneGrid.Children.Add(slopeImage);

			// The name sits at the top of the tile and wraps within 80 units of height.
			var onScreenText = new TextBlock();
			onScreenText.Height = 80;
			onScreenText.Margin = new Thickness(9, 0, 9, 0);
			onScreenText.VerticalAlignment = VerticalAlignment.Top;
			onScreenText.HorizontalAlignment = HorizontalAlignment.Center;
			onScreenText.TextAlignment = TextAlignment.Center;
			onScreenText.FontSize = 15;
			onScreenText.TextWrapping = TextWrapping.WrapWithOverflow;
			onScreenText.Text = newZone.Name;

			// A separate effect instance gives the text the same glow as the tile.
			var dropShadow1 = new DropShadowEffect();
			dropShadow1.ShadowDepth = 0;
			dropShadow1.BlurRadius = 10;
			dropShadow1.Color = Brushes.WhiteSmoke.Color;
			onScreenText.Effect = dropShadow1;

			zoneGrid.Children.Add(onScreenText);

			// Apply the 'zone' background image to the bigButton
			string pathName = "Resources/zone_background.png";
			ButtonTools.ApplyImage(bigButton, pathName);

			// Added last, so within the shared grid cell it is drawn above every other child and
			// receives the clicks; its Tag carries the zone to the handlers.
			var zoneButtonForHitting = new Button();
			zoneButtonForHitting.Margin = new Thickness(0, 0, 0, 0);
			zoneButtonForHitting.Tag = newZone;
			zoneButtonForHitting.MouseDoubleClick += zoneButtonForHitting_MouseDoubleClick;
			zoneButtonForHitting.Click += zoneButtonForHitting_Click;
			zoneButtonForHitting.Background = Brushes.Transparent;
			zoneButtonForHitting.BorderBrush = Brushes.Transparent;
			zoneButtonForHitting.Opacity = 0.2;
			zoneGrid.Children.Add(zoneButtonForHitting);

			newZone.ContainingGrid = zoneGrid;
			return zoneGrid;
		}

		public static Grid CreateBlankGrid(int index)
		{
			// Gives an empty slot the same width and position that CreateZoneGrid gives the same
			// index.
			var blankZoneGrid = new Grid();

			blankZoneGrid.Focusable = false;
			blankZoneGrid.Width = ZoneWidth;
			blankZoneGrid.Margin = new Thickness((ZoneWidth * index) + ((index + 1) * ZoneButtonOffset), 4, 0, 8);
			blankZoneGrid.HorizontalAlignment = HorizontalAlignment.Left;

			var button = new Button();
			// The main button stops 18.018 units from the right edge, at 80.982, which leaves room
			// for a 17.018-wide strip that starts at 81.982.
			button.Margin = new Thickness(0, 0, 18.018, 0);
			button.Background = Brushes.Gray;
			button.IsTabStop = false;
			// Neither button takes part in hit testing, so clicks pass through to whatever lies
			// beneath the placeholder.
			button.IsHitTestVisible = false;
			blankZoneGrid.Children.Add(button);

			var button1 = new Button();
			button1.HorizontalAlignment = HorizontalAlignment.Right;
			button1.Width = 17.018;
			button1.IsTabStop = false;
			button1.Background = Brushes.Gray;
			button1.IsHitTestVisible = false;
			blankZoneGrid.Children.Add(button1);
			
			var line = new LineGeometry();
			line.StartPoint = new Point(blankZoneGrid.Width - button1.Width, 0);
			// A vertical divider at the strip's left edge, x = 99 - 17.018 = 81.982, running from
			// 0 down to 90 - 8 = 82.
			line.EndPoint = new Point(blankZoneGrid.Width - button1.Width, 90 - blankZoneGrid.Margin.Bottom);
			var path = new Path();
			path.Stroke = Brushes.DarkGray;
			path.StrokeThickness = 1;
			path.Data = line;
			blankZoneGrid.Children.Add(path);

			return blankZoneGrid;
		}

		#endregion

		#region Non-Public Static Methods
		
		private static void zoneButtonForHitting_Click(object sender, RoutedEventArgs e)
		{
            // Recovers the zone from the button's Tag and makes it the selected zone in
            // MainWindow.
            var button = sender as Button;
            var zone = button.Tag as Zone;
            MainWindow.SetSelectedZone(zone);
		}

		private static void zoneButtonForHitting_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			var button = sender as Button;
			var zone = button.Tag as Zone;
		}

		#endregion

		#region Public Static Constants
		
		/// <summary>
		/// Width of every tile; together with ZoneButtonOffset it sets each tile's left margin.
		/// </summary>
		public const double ZoneWidth = 99;

		public static readonly string ZoneBigButtonName = "btnBigButton";
		public const double ZoneButtonOffset = 5;

		#endregion
	}
}
