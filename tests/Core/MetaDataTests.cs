/*
 * Checks the shared MetaData.Instance against the board layout and resources that the game and GUI
 * read. The first test follows the 40 squares as a ring of touching rectangles. The second test
 * checks that every key the GUI uses resolves to an image, sound, log icon, colour or layout node,
 * and that unknown keys return null. Both tests only read the singleton.
 */
using System;
using System.IO;
using System.Xml.XPath;
using MonopolXP;
using Xunit;

namespace MoneyPolyTests.Core;

public class MetaDataTests
{
    /// <summary>
    /// MetaData.Instance is one shared object, so both tests read the same data.
    /// </summary>
    private readonly MetaData m_Data = MetaData.Instance;

    [Fact]
    public void TheBoardIsAClockwiseRingFromTheBottomRightCorner()
    {
        LocationAndSize start = m_Data.GetCardLocationAndSize(0);
        // Square 0 is the 88 by 88 corner at left 912, top 610; squares 10, 20 and 30 mark the
        // other three corners.
        Assert.Equal(new[] { 912, 610, 88, 88 }, new[] { start.Left, start.Top, start.Width, start.Height });
        Assert.Equal(302, m_Data.GetCardLocationAndSize(10).Left);
        Assert.Equal(0, m_Data.GetCardLocationAndSize(20).Top);
        Assert.Equal(912, m_Data.GetCardLocationAndSize(30).Left);
        for (int i = 1; i < 40; i++)
        {
            LocationAndSize before = m_Data.GetCardLocationAndSize(i - 1), square = m_Data.GetCardLocationAndSize(i);
            // Two squares touch when one's right edge equals the other's left edge, in either
            // order.
            bool sideBySide = square.Left + square.Width == before.Left || before.Left + before.Width == square.Left;
            bool oneAbove = square.Top + square.Height == before.Top || before.Top + before.Height == square.Top;
            // The != is an exclusive or: a square must touch its predecessor horizontally or
            // vertically, never both and never neither.
            Assert.True(sideBySide != oneAbove, "square " + i + " does not follow square " + (i - 1));
            // Corners (multiples of 10) are skipped because they face the centre on no single
            // side.
            if (i % 10 != 0)
            {
                // Bottom-row squares (Top 610) carry the owner mark on top, the left column (Left
                // 302) on the right, the top row (Top 0) on the bottom, and the remaining column
                // on the left.
                MetaData.eOwnerIdicatorLocation towardsCentre = square.Top == 610 ? MetaData.eOwnerIdicatorLocation.Top
                    : square.Left == 302 ? MetaData.eOwnerIdicatorLocation.Right
                    : square.Top == 0 ? MetaData.eOwnerIdicatorLocation.Bottom : MetaData.eOwnerIdicatorLocation.Left;
                Assert.Equal(towardsCentre, square.OwnerIndicatorLocation);
            }
        }
    }

    [Fact]
    public void EveryKeyTheGuiUsesResolves()
    {
        // The check is strict: there must be more pictures than the largest number of players.
        Assert.True(m_Data.GetPlayerPicturesCount() > m_Data.MaxPlayers());
        Assert.Equal(m_Data.GetPlayerPicturesCount(), m_Data.GetPlayerPictures().Count);
        foreach (MetaData.eSounds sound in Enum.GetValues(typeof(MetaData.eSounds)))
        {
            Assert.True(Path.IsPathRooted(m_Data.GetSoundPath(sound)) && m_Data.GetSoundPath(sound).EndsWith(".wav"));
        }
        for (int i = 0; i < 40; i++)
        {
            Assert.NotNull(m_Data.GetCardImage(i));
            // A square may have no log icon, but an icon it names must resolve.
            Assert.True(m_Data.GetCardLogIcon(i) == null || m_Data.GetLogIcon(m_Data.GetCardLogIcon(i)) != null);
        }
        foreach (string key in "BuyHotelIcon BuyHouseIcon BuyPropertyIcon DealIcon GameEndIcon JailIcon MinusIcon MonopolIcon ObserverJoinedIcon ObserverLeftIcon OutOfJailIcon ParkingLotIcon PlayerLost PlayerQuit SellHotelIcon SellHouseIcon SellPropertyIcon".Split(' '))
        {
            Assert.NotNull(m_Data.GetLogIcon(key));
        }
        Assert.Null(m_Data.GetLogIcon("NoSuchIcon"));
        foreach (string image in new[] { m_Data.GetImage("OwnerMark"), m_Data.GetImage("House"), m_Data.GetImage("Hotel"),
            m_Data.GetKubeImage(6), m_Data.GetLeftKubeImage(1), m_Data.GetRightKubeImage(1), m_Data.GetSoundPicture(),
            m_Data.GetNoSoundPicture(), m_Data.GetFocusedLogButton(), m_Data.GetUnfocusedLogButton() })
        {
            // Image paths are resolved against the application base directory, where the files
            // must exist.
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, image)), image);
        }

        // An ARGB of 0 would be fully transparent black, which the test reads as a missing colour.
        Assert.NotEqual(0, m_Data.GetFormColor("MainForm").ToArgb());
        Assert.True(m_Data.GetFrameWidth("MainForm") > 0);
        Assert.NotNull(m_Data.GetFormLayout("MainForm").SelectSingleNode("Control[@Name='PlayPanelFrame']/@Top"));
        Assert.Null(m_Data.GetFormLayout("NoSuchForm"));
        XPathNavigator stations = m_Data.GetTransportStationDetailsNode();
        // The transport station details must hold a Rent control numbered by the station count,
        // for example Rent4 when there are four stations.
        Assert.NotNull(stations.SelectSingleNode(string.Format("Control[@Name='Rent{0}']", m_Data.GetTransportStationCount())));
        Assert.NotNull(m_Data.GetHostPlaceDetailsNode().SelectSingleNode("Control[@Name='HotelRent']"));
        Assert.NotNull(m_Data.GetPublicCompanyDetailsNode().SelectSingleNode("Control[@Name='ExplanationLabel']"));
        // Card 1 is expected to have no specific details node.
        Assert.Null(m_Data.GetSpecificCardDetails(1));
    }
}
