/*
 * Holds a horizontal strip of count equal-width tiles and draws one of them by index. Pixels of
 * the transparent colour are skipped. The ImageAttributes carrying that colour key is built on
 * first use, then reused until setTransparentColor clears it.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Talvario.Utils
{
	/// <summary>
	/// Horizontal Tile Image
	/// </summary>
	public class TileImage
	{
		private Image image;
		private int count;
		private int singleWidth, singleHeight;

		private Color transparentColor;
		private ImageAttributes imageAttr;

		public TileImage (Image image, int count) : this(image, count, Color.Magenta)
		{
		}

		public TileImage (Image image, int count, Color transparentColor)
		{
			this.image = image;
			this.count = count;
			this.singleHeight = image.Height;
			// Integer division: a 100 px strip with count 3 gives 33 px tiles, and the last pixel
			// is never drawn. A count of 0 throws.
			this.singleWidth = image.Width / count;

			this.transparentColor = transparentColor;
			imageAttr = null;
		}

		public Image getImage()
		{
			return image;
		}

		public int getWidth()
		{
			return singleWidth;
		}

		public int getHeight()
		{
			return singleHeight;
		}

		public int getCount()
		{
			return count;
		}

		public Color getTransparentColor()
		{
			return transparentColor;
		}

		public void setTransparentColor(Color transparentColor)
		{
			this.transparentColor = transparentColor;
			imageAttr = null;
		}

		public Rectangle getRect(int i)
		{
			// Tile i starts at i * width, e.g. tile 2 of 32 px tiles at x 64.
			return new Rectangle(i * singleWidth, 0, singleWidth, singleHeight);
		}

		public void Draw(Graphics g, Rectangle destRect, int i)
		{
			g.DrawImage(image, destRect, i * singleWidth, 0, singleWidth, singleHeight, 
                GraphicsUnit.Pixel, getImageAttr());
		}

		public ImageAttributes getImageAttr()
		{
			if (imageAttr == null) 
			{
				imageAttr = new ImageAttributes();
				// An empty colour means no key, so every pixel is drawn.
				if (transparentColor.IsEmpty) imageAttr.ClearColorKey();  
				else imageAttr.SetColorKey(transparentColor, transparentColor);
			}
			return imageAttr;
		}
	}
}
