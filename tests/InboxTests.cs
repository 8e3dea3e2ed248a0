using Microsoft.Xna.Framework;
using Xunit;

namespace Spoids.Tests
{
    public class InboxTests
    {
        [Fact]
        public void TypeWriterRevealsOneCharacterPerStepUntilDone()
        {
            TypeWriterString s = new TypeWriterString();
            s.init("abc".ToCharArray(), Vector2.Zero, 50, 16, true, Color.White);
            Assert.True(s.isDone());
            s.play();
            Assert.False(s.isDone());
            Assert.False(s.update(8));
            Assert.True(s.update(8));
            Assert.True(s.update(32));
            Assert.True(s.isDone());
            Assert.False(s.update(16));
        }

        [Fact]
        public void TypeWriterFinishShowsEverythingAtOnce()
        {
            TypeWriterString s = new TypeWriterString();
            s.init("abc".ToCharArray(), Vector2.Zero, 50, 16, true, Color.White);
            s.play();
            s.finish();
            Assert.True(s.isDone());
            Assert.False(s.update(100));
        }

        [Fact]
        public void TypeWriterWrapsAtTheLastSpaceOfALongLine()
        {
            char[] text = "ab cd ef\nghijklm".ToCharArray();
            TypeWriterString s = new TypeWriterString();
            s.init(text, Vector2.Zero, 5, 16, true, Color.White);
            Assert.Equal("ab cd\nef\nghijklm", new string(s.text));
            Assert.Equal("ab cd ef\nghijklm", new string(text));
        }

        [Fact]
        public void WindowedMenuScrollsOnlyWhenTheSelectionLeavesTheWindow()
        {
            WindowedScrollMenu menu = new WindowedScrollMenu();
            menu.init(7, 0.25f, new Vector2(130, 612), 31f, true, Color.Yellow);
            for (int i = 0; i < 9; i++)
            {
                MenuItem item = new MenuItem();
                item.init(menu, i);
                menu.addMenuItem(item);
            }
            menu.setSelection(6);
            Assert.True(menu.notSliding());
            Assert.Equal(0, menu.topMenuIndex);
            menu.moveToNextItem();
            Assert.False(menu.notSliding());
            Assert.Equal(1, menu.topMenuIndex);
            Assert.Equal(7, menu.bottomMenuIndex);
            menu.setSelection(0);
            Assert.Equal(0, menu.topMenuIndex);
        }
    }
}
