/*
 * Message box at the bottom of the screen. It slides up, types its message one character per step,
 * then uses Space to finish, advance or close. AddMessage queues further messages in messagebin;
 * each one starts when Space is pressed on a fully typed message. With the queue empty, that press
 * sets dead and the box slides back down by height. OnStep must run once per frame before OnDraw,
 * which places the box by height and draws only the characters typed so far.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SFTDOTT
{

    // Textbox class- testing with a textbox.
    public class Textbox
    {
        private string heldbuffer;
        public string message;
        public Queue<string> messagebin;
        private Texture2D boxtex;
        /// <summary>
        /// Index of the next character to type; it reaches maxlen once the whole message is shown.
        /// </summary>
        private int counter;
        public int height = 0;
        private SpriteFont myFont = null;
        private int fontwidth = 14;
        private int fontheight = 10;
        /// <summary>
        /// Characters of the message that are typed: its length, capped at 512.
        /// </summary>
        private int maxlen = 0;
        private int kpSpace = 0;
        public bool dead = false;

        public Textbox()
        {
            heldbuffer = "";
            message = "nothing";
            counter = 0;
        }

        /// <summary>
        /// messagebin is created only by this constructor.
        /// </summary>
        public Textbox(string message, SpriteFont font, Texture2D tex)
        {
            myFont = font;
            boxtex = tex;
            fontwidth = (int)font.Spacing;
            fontheight = font.LineSpacing;
            this.message = message;
            maxlen = Math.Min(message.Length, 512);
            heldbuffer = "";
            messagebin = new Queue<string>();
        }

        public void AddMessage(string message)
        {
            messagebin.Enqueue(message);
        }

        public void OnStep(Game1 game)
        {
            if (!dead)
            {
                // While live, the box rises 4 pixels per step, reaching 80 after 20 steps. Until
                // then the method returns early, so typing and Space handling wait for the box to
                // be fully up.
                if (height >= 80)
                {
                    height = 80;
                }
                else
                {
                    height += 4;
                    heldbuffer = ""; // [HOTFIX] Clear buffer if messagebin is to be read
                    return;
                }
            }
            else
            {
                if (height > 0)
                {
                    height -= 4;
                }
                else
                {
                    height = 0;
                }
            }

            // One character per step, so a 40-character message takes 40 steps to type out.
            if (counter < maxlen)
            {
                heldbuffer += message[counter];
                counter++;
            }
            
            // [0.1.1] added kpSpace == 0
            // This is to add SPACE interruptions and skipping
            if (Keyboard.GetState().IsKeyDown(Keys.Space))
            {
                if (kpSpace == 0)
                {
                    // Space on a message still typing shows all of it at once; Space on a finished
                    // message moves to the next queued one, or sets dead when the queue is empty.
                    if (counter == maxlen)
                    {
                        if (messagebin.Count > 0)
                        {
                            message = messagebin.Dequeue();
                            heldbuffer = "";
                            counter = 0;
                            // Each dequeued message gets its own cap of 512 characters.
                            maxlen = Math.Min(message.Length, 512);
                        }
                        else dead = true;
                    }
                    else
                    {
                        counter = maxlen;
                        heldbuffer = message.Substring(0, maxlen);
                    }
                    // Space must be released before another press counts.
                    kpSpace = 1;
                }
            }
            else kpSpace = 0;
        }

        public void OnDraw(SpriteBatch sb)
        {
            // Draw the textbox graphic
            sb.Draw(boxtex, new Rectangle(0, 480 - height, 640, 80), null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.015f);
            // Draw the text
            sb.DrawString(myFont, heldbuffer, new Vector2(0, 480 - (height - 4)), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0.01f);
        }
    }
}
