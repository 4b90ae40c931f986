/*
 * Treats one texture as a horizontal strip of equal-width frames and plays it as an animation.
 * Load fetches the texture once. Setup must come after Load, because it divides the texture's
 * width by the frame width to get the frame count. Step is called once per update to advance the
 * frame by a fractional speed. Draw cuts the current frame out of the strip and draws it at X and
 * Y around the origin pivot, with flips and a uniform scale applied.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SFTDOTT
{
    public class MXSprite
    {
        //Members
        private Texture2D spriteData;
        private Int32 x, y;
        private Int32 width, height;
        private Int32 origin_x, origin_y;
        private Int32 numframes;
        private Double speed;
        private Double scale;
        private Boolean flip_x, flip_y;
        /// <summary>
        /// Set by Load so that later Load calls leave the first texture in place.
        /// </summary>
        private Boolean isLoaded = false;
        private Int32 c_frame;
        /// <summary>
        /// Collects speed on each Step, and the frame advances once it reaches 1.
        /// </summary>
        private Double fcount;
        /// <summary>
        /// Set by Step while the current frame is the last one in the strip.
        /// </summary>
        private bool isFrameEnd;
        private bool isFrameStart;

        private bool IsFrameEnd
        {
            get { return isFrameEnd; }

        }

        private bool IsFrameStart
        {
            get { return isFrameStart; }

        }


        //Accessors
        public Int32 CurrentFrame
        {
            get { return c_frame; }
            // Values at or above numframes become the last frame. For example, with 4 frames,
            // setting 9 gives 3.
            set { c_frame = (value < numframes) ? value : numframes - 1; }
        }
        //Constructor
        public MXSprite()
        {
            spriteData = null;
            x = y = 0;
            width = height = 0;
            numframes = 0;
            scale = speed = 1;
            flip_x = flip_y = false;
            isLoaded = false;
        }

        //Methods
        public void Load(ContentManager cmanager, String resName)
        {
            // A second Load with a different resource name is ignored.
            if (isLoaded) return;

            spriteData = cmanager.Load<Texture2D>(resName);
            isLoaded = true;
        }

        //Setup the sprite's details
        public void Setup(Int32 width,
                          Int32 height,
                          Double speed = 1,
                          Int32 origin_x = 0,
                          Int32 origin_y = 0)
        {
            this.width = width;
            this.height = height;
            this.speed = speed;
            this.origin_x = origin_x;  //Origin (pivot point) of the sprite
            this.origin_y = origin_y;
            // Uses integer division, so it needs a loaded texture and a non-zero width. For
            // example, a 128-pixel strip with 32-pixel frames gives 4 frames, and a width of 0
            // throws DivideByZeroException.
            numframes = spriteData.Width / this.width; //How many frames
            c_frame = 0;
            fcount = 0.0;  //Fractional counter for speed up to 1
        }

        //Basic Sprite Step
        public void Step()
        {
            fcount += speed;
            // The counter resets to 0 instead of subtracting 1, so a speed above 1 still advances
            // only one frame per Step. With speed 0.5, the frame changes every second Step.
            if (fcount >= 1) { fcount = 0; c_frame++; }
            // This is checked before the wrap below, so the flag marks the Step that lands on the
            // last frame.
            if (c_frame == numframes - 1) { isFrameEnd = true; } else { isFrameEnd = false; }
            if (c_frame > numframes - 1) { c_frame = 0; }
            if (c_frame == 0) { isFrameStart = true; } else { isFrameStart = false; }

           
            
        }
        public void Draw(SpriteBatch spriteBatch, Color col, float Depth = 0.3f)
        {
            // The frame's rectangle is taken from its column in the strip. For example, frame 2 of
            // a 32-wide sprite starts at x 64.
            Rectangle sourceRect = new Rectangle(c_frame * width, 0, width, height);
            SpriteEffects fx = (flip_x ? SpriteEffects.FlipHorizontally : SpriteEffects.None) |
                                (flip_y ? SpriteEffects.FlipVertically : SpriteEffects.None);

            // Origin is the pivot, so the frame's top-left is drawn at X minus origin_x and Y
            // minus origin_y.
            spriteBatch.Draw(spriteData, new Vector2(x, y), sourceRect, col, 0.0f, new Vector2(origin_x, origin_y), new Vector2((float)scale, (float)scale), fx, Depth);
        }

        //Accessors
        public Int32 X { get { return x; } set { x = value; } }
        public Int32 Y { get { return y; } set { y = value; } }
        public Int32 Width { get { return width; } }
        public Int32 Height { get { return height; } }
        public Int32 NumFrames { get { return numframes; } }
        public Double Speed { get { return speed; } set { speed = value; } }
        public Double Scale { get { return scale; } set { scale = value; } }
        public Boolean FlipX { get { return flip_x; } set { flip_x = value; } }
        public Boolean FlipY { get { return flip_y; } set { flip_y = value; } }
        public Boolean IsLoaded { get { return isLoaded; } }


    }
}
