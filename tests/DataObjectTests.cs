/*
 * Unit tests of the data-object models. Small subclasses reach the base members the service's
 * wrappers use, so a test can imitate a controller read or a limit change. The tests check four
 * things: only user edits set HasChanged and fill the pending changes, which PropertyChanged and
 * IndexChanged events fire, how frontend and controller limits pass from a value to an ArrayData,
 * and how bit and octet edits map onto a whole word.
 */
using System.Collections.Generic;
using item.FenriVo.Models.DataObjects;
using Xunit;

namespace item.FenriVo.Tests
{
    public class DataObjectTests
    {
        // What the service's wrappers do: read values from the controller inside a refresh.
        class ReadIntData : IntData
        {
            /// <summary>
            /// Wrapping the assignment in IsRefreshing marks it as a read from the controller, so
            /// it still notifies but leaves HasChanged false.
            /// </summary>
            public void Read(int value) { IsRefreshing = true; Value = value; IsRefreshing = false; }
        }

        class ReadDoubleData : DoubleData
        {
            public void ReadLimits(double min, double max) { ControllerMinimum = min; ControllerMaximum = max; }
            public void SetFrontend(double? min) { FrontendMinimum = min; }
        }

        class ReadArrayData : DoubleArrayData
        {
            public ReadArrayData() : base(new DoubleData()) { }
            public void Read(int index, double value) { RefreshValue(index, value); }
            public Dictionary<int, double> Pending => Changes;
        }

        [Fact]
        public void UserChangeNotifiesOnceAndIsMarkedButARefreshIsNot()
        {
            var data = new ReadIntData();
            var names = new List<string>();
            data.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            data.Read(5);
            Assert.False(data.HasChanged);
            Assert.Equal(new[] { "Value" }, names);

            // The second, equal assignment raises no event: names ends with two "Value" entries,
            // one from the read and one from this edit.
            data.Value = 7;
            data.Value = 7;
            Assert.True(data.HasChanged);
            Assert.Equal(new[] { "Value", "Value" }, names);

            // VolatileValue does not reach Value until ApplyVolatileValue copies it.
            data.VolatileValue = 9;
            data.ApplyVolatileValue();
            Assert.Equal(9, data.Value);
        }

        [Fact]
        public void ArrayElementChangeRaisesValuesAndIndexChangedForThatIndexOnly()
        {
            var data = new ReadArrayData();
            var names = new List<string>();
            var indexes = new List<int>();
            data.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            data.IndexChanged += (s, e) => indexes.Add(e.Index);

            // A read through RefreshValue raises IndexChanged for index 2 but adds nothing to
            // Changes, unlike the edit of index 3 below.
            data.Read(2, 1.5);
            Assert.False(data.HasChanged);
            Assert.Empty(data.Pending);

            data.Values[3] = 4.5;
            Assert.True(data.HasChanged);
            Assert.Equal(new Dictionary<int, double> { { 3, 4.5 } }, data.Pending);
            Assert.Equal(new[] { 2, 3 }, indexes);
            Assert.Equal(new[] { "Values", "Values" }, names);
            Assert.Equal(1.5, data.Values[2]);
            // Index 7 was never written and still reads as 0.
            Assert.Equal(0, data.Values[7]);
        }

        [Fact]
        public void FrontendLimitsOverrideControllerLimitsAndArraysFollowThem()
        {
            var value = new ReadDoubleData();
            var array = new ArrayData(value);

            // With no frontend limits, the array takes the value's controller limits, -10 and 10.
            value.ReadLimits(-10, 10);
            Assert.Equal(-10, array.Minimum);
            Assert.Equal(10, array.Maximum);

            // A frontend minimum of 0 overrides the controller's -10 for the value and for the
            // array; setting null brings -10 back.
            value.SetFrontend(0);
            Assert.Equal(0, value.Minimum);
            Assert.Equal(0, array.Minimum);

            value.SetFrontend(null);
            Assert.Equal(-10, array.Minimum);
        }

        [Fact]
        public void BitAndOctetEditsAreMarkedAsChanges()
        {
            var mask = new BitmaskData();
            // Bit 3 is set, bit 0 is set, then bit 3 is cleared, which leaves only bit 0, so
            // GetBitmask gives 1.
            mask.Values[3] = true;
            mask.Values[0] = true;
            mask.Values[3] = false;
            Assert.Equal(1, mask.Values.GetBitmask());
            Assert.True(mask.HasChanged);

            var word = new WordData();
            word.Octets.SetWord(0x11223344);
            // Octet 1 is the second-lowest byte: 0x33 becomes 0xAB, so 0x11223344 turns into
            // 0x1122AB44, while octet 2 stays 0x22.
            word.Octets[1] = 0xAB;
            Assert.Equal(0x1122AB44, word.Octets.GetWord());
            Assert.Equal(0x22, word.Octets[2]);
            Assert.True(word.HasChanged);
        }
    }
}
