/*
 * Pairs a key code with up to two required modifiers, and checks a pressed key against that code
 * and against the live Keyboard.Modifiers state.
 */
using System.Windows.Input;

namespace Jalvotia.Models
{
  public class ShortCut
  {
    public ShortCut(Key key, ModifierKeys mKey1 = ModifierKeys.None, ModifierKeys mKey2 = ModifierKeys.None)
    {
      KeyCode = (int)key;
      ModifierKey1 = mKey1;
      ModifierKey2 = mKey2;
    }

    public ShortCut(int keyCode, ModifierKeys mKey1 = ModifierKeys.None, ModifierKeys mKey2 = ModifierKeys.None)
    {
      KeyCode = keyCode;
      ModifierKey1 = mKey1;
      ModifierKey2 = mKey2;
    }

    public bool IsKeyPressed(Key keyPress)
    {
      return IsKeyPressed((int)keyPress);
    }

    public bool IsKeyPressed(int keyPress)
    {
      // Modifiers are tested as a subset, so extra held modifiers still match: Ctrl+Shift+N
      // satisfies a Ctrl+N shortcut. A None modifier always passes.
      return keyPress == KeyCode
               && (Keyboard.Modifiers & ModifierKey1) == ModifierKey1
               && (Keyboard.Modifiers & ModifierKey2) == ModifierKey2;
    }

    public int KeyCode { get; set; }

    public ModifierKeys ModifierKey1 { get; set; }

    public ModifierKeys ModifierKey2 { get; set; }
  }
}
