using Microsoft.Maui.Controls;

namespace GALDELIX;

/// <summary>
/// Класс страницы для просмотра изображений.
/// </summary>
public partial class ImageViewerPage : ContentPage
{
    private double startX; // Начальный X для жеста панорамирования (пальцем водится влево - вправо).
    private double startY; // Начальный Y для жеста панорамирования (пальцем водится вверх - вниз).
    private double currentScale = 1.0; // Текущий масштаб изображения.
    private double currentRotation = 0.0; // Текущий поворот изображения.
    /// <summary>
    /// Every zoom step changes the scale by this ratio in either direction.
    /// </summary>
    private const double scaleFactor = 1.2; // Фактор масштабирования.

    /// <summary>
    /// Конструктор страницы просмотра изображения.
    /// </summary>
    /// <param name="imageSource">Источник изображения для отображения.</param>
    public ImageViewerPage(ImageSource imageSource)
    {
        InitializeComponent();
        DisplayedImage.Source = imageSource; // Устанавливаем источник отображаемого изображения.

        // Инициализируем распознаватели жестов для трансформаций.
        var panGesture = new PanGestureRecognizer();
        panGesture.PanUpdated += OnPanUpdated; // Привязываем обработчик обновления жеста.
        DisplayedImage.GestureRecognizers.Add(panGesture);
    }

    /// <summary>
    /// Обработка события нажатия кнопки закрытия.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Аргументы события.</param>
    private async void OnCloseClicked(object sender, EventArgs e)
    {
        // Returns to the page that pushed this one.
        await Navigation.PopAsync(); // Закрываем текущую страницу.
    }

    /// <summary>
    /// Обработка обновления жеста панорамирования.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Аргументы события панорамирования.</param>
    private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
    {
        switch (e.StatusType)
        {
            case GestureStatus.Started:
                // The totals at the start of a gesture are taken as its zero point.
                startX = e.TotalX; // Сохраняем начальное состояние.
                startY = e.TotalY;
                break;

            case GestureStatus.Running:
                // TotalX and TotalY are totals since the gesture began, so subtracting the last
                // seen totals gives only the movement since the previous update. Adding that step
                // keeps earlier drags, because the translation is never reset.
                var deltaX = e.TotalX - startX; // Вычисляем изменение по оси X.
                var deltaY = e.TotalY - startY; // Вычисляем изменение по оси Y.

                DisplayedImage.TranslationX += deltaX; // Применяем трансформацию.
                DisplayedImage.TranslationY += deltaY;

                // Storing the latest totals keeps each later delta incremental rather than
                // counting the same movement again.
                startX = e.TotalX; // Обновляем начальные координаты для следующего обновления жеста.
                startY = e.TotalY;
                break;
        }
    }

    /// <summary>
    /// Обработка нажатия кнопки левого поворота.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Аргументы события.</param>
    private void OnRotateLeftClicked(object sender, EventArgs e)
    {
        // A left turn from 0 gives -90, then -180, and the stored angle keeps decreasing.
        currentRotation -= 90; // Поворачиваем изображение влево.
        DisplayedImage.Rotation = currentRotation;

        if(currentRotation >= 360)
        {
            currentRotation = 0;

        }
    }

    /// <summary>
    /// Обработка нажатия кнопки правого поворота.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Аргументы события.</param>
    private void OnRotateRightClicked(object sender, EventArgs e)
    {
        currentRotation += 90; // Поворачиваем изображение вправо.
        DisplayedImage.Rotation = currentRotation;

        // The value is assigned before this check, so a fourth right turn gives the image 360,
        // which looks the same as 0. Only the stored angle is reset, and the next right turn sets
        // 90.
        if (currentRotation >= 360)
        {
            currentRotation = 0;

        }
    }

    /// <summary>
    /// Обработка нажатия кнопки увеличения масштаба.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Аргументы события.</param>
    private void OnZoomInPlusClicked(object sender, EventArgs e)
    {
        // Zoom multiplies rather than adds, so steps go 1.0, 1.2, 1.44. Each zoom-out divides by
        // the same factor, so one step in and one step out returns to about 1.0.
        currentScale *= scaleFactor; // Увеличиваем масштаб.

        DisplayedImage.Scale = currentScale;
    }

    /// <summary>
    /// Обработка нажатия кнопки уменьшения масштаба.
    /// </summary>
    /// <param name="sender">Отправитель события.</param>
    /// <param name="e">Аргументы события.</param>
    private void OnZoomInMinusClicked(object sender, EventArgs e)
    {
        currentScale /= scaleFactor; // Уменьшаем масштаб.

        DisplayedImage.Scale = currentScale;
    }
}
