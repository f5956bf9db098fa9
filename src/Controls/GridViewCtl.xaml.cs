/*
 * Builds an icon picker: a grid of 10 rows, each 50 units high, with colCount equal-width columns,
 * filled with numbered images that are highlighted red when chosen. BuildTiles creates one Image
 * per cell and registers it in a dictionary under its number. Taps and the SelectedIcon setter
 * both look tiles up in that dictionary, so BuildTiles must run before either.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GridViewCtl : ContentView
    {
        private int selectedImage;
        /// <summary>
        /// Maps each tile number to its Image, so a highlight can be cleared or set by number
        /// alone.
        /// </summary>
        private Dictionary<int, Image> dic = new Dictionary<int, Image>();

        public GridViewCtl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Setting stores the number and marks the matching tile red through selectIcon.
        /// </summary>
        public int SelectedIcon {
            get => selectedImage;
            set {
                selectedImage = value;
                selectIcon();
            }
        }
        public void BuildTiles(int colCount)
        {
            try
            {
                int rowCount = 10;
                RowDefinitionCollection rowsDef = new RowDefinitionCollection();
                for (int i = 0; i < rowCount;i++)
                {
                    rowsDef.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
                }
                ColumnDefinitionCollection clDef = new ColumnDefinitionCollection();
                for (int j = 0; j < colCount; j++)
                {
                    clDef.Add(new ColumnDefinition { Width = GridLength.Star});
                }

                grdView.RowDefinitions = rowsDef;
                grdView.ColumnDefinitions = clDef;
                // Numbers tiles row by row: with colCount 4, row 2 column 1 gets 2*4+1 = 9 and
                // shows c9.png.
                int g = 0;
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        grdView.Children.Add(addImage(g), j, i);
                        g++;
                    }
                }
            }
            catch
            {

            }
        }
        private Image addImage(int imgName)
        {
            // The image file name is built from the tile number, which the tap handler later
            // parses back.
            Image img = new Image { Source = $"c{imgName}.png" };
            img.HeightRequest = 40;
            img.WidthRequest = 40;
            var gesture = new TapGestureRecognizer();
            gesture.Tapped += TapGestureRecognizer_Tapped;
            img.GestureRecognizers.Add(gesture);
            dic.Add(imgName, img);
            return img;
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Image img = (Image)sender;
            string fileName = img.Source.ToString();
            // A negative value skips clearing. The field starts at 0, so the first tap clears tile
            // 0.
            if (selectedImage >= 0)
            {
                Image imgg = dic[selectedImage];
                imgg.BackgroundColor = Color.Transparent;
            }
            // Strips the extension and the "File: c" prefix from the source's text form, so "File:
            // c9.png" yields 9.
            selectedImage = int.Parse(fileName.Replace(".png","").Replace("File: c",""));
            img.BackgroundColor = Color.Red;
        }
        private void selectIcon()
        {
            Image img = dic[selectedImage];
            img.BackgroundColor = Color.Red;
        }
    }
}
