/*
 * Exception with no message or data; only its type carries meaning.
 */
namespace LanneNix {
  using System;
  using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

  public class GameOverException : Exception {
    public GameOverException() : base() {
    }
  }
}
