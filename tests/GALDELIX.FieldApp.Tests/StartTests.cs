/*
 * Checks that a bare show lists every flyout page with Главная marked, opens MainPage with its
 * greeting, and prints no error.
 */
namespace GALDELIX.FieldApp.Tests;

public class StartTests
{
    [Fact]
    public void StartShowsTheFlyoutAndTheMainPage()
    {
        using var field = new FieldHost();

        var output = field.Run("show");

        Assert.Contains("flyout: *Главная* | Лицевой круг | Напоры, трубы | Добавление в БД | Добавление фото | Просмотр фото | Подключение БД | Иконки", output);
        Assert.Contains("page: Главная (MainPage)", output);
        Assert.Contains("label: Добро пожаловать", output);
        Assert.DoesNotContain("error:", output);
    }
}
