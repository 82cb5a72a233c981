using Example;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    [Theory]
    [InlineData("", 1)]
    [InlineData("7", 7)]
    public void Custom_level_loads_the_typed_level_and_ignores_an_empty_field(string typed, int expected)
    {
        LaunchToReady();
        SettingsManager.instance.customLevelInputField.text = typed;
        SettingsManager.instance.loadCustomLevel();
        Assert.Equal(expected, GameManager.instance.LEVEL);
        Assert.Equal("LEVEL " + expected, GameManager.instance.levelText.text);
        Assert.Equal(string.Empty, SettingsManager.instance.customLevelInputField.text);
    }

    [Fact]
    public void Camera_tab_shows_the_camera_pose_and_its_fields_move_the_camera()
    {
        LaunchToReady();
        SettingsManager settings = SettingsManager.instance;
        Transform camera = Player.instance.cameraContainer;
        settings.tabClicked(4);
        Assert.Equal(camera.position.y.ToString("0.00"), settings.cameraYPositionInputField.text);
        Assert.Equal(camera.position.z.ToString("0.00"), settings.cameraZPositionInputField.text);
        Assert.Equal(camera.localEulerAngles.x.ToString("0.00"), settings.cameraDirectionInputField.text);
        settings.cameraYPositionInputField.text = "4.567";
        settings.cameraZPositionInputField.text = "-2";
        settings.cameraDirectionInputField.text = "30";
        settings.cameraValueChangedFromInputField();
        Assert.Equal("4.57", settings.cameraYPositionInputField.text);
        Assert.Equal(4.57f, camera.position.y, 3);
        Assert.Equal(-2f, camera.position.z, 3);
        Assert.Equal(30f, camera.localEulerAngles.x, 3);
    }
}
