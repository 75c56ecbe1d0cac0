/// <summary>
/// Four empty generic interfaces; none declares members to implement.
/// </summary>
public interface IDOUIElementsSlider<T> {
}

public interface IDOUIElementsSliderListener<T> {
}

public interface IDOUIElementsSliderConnection<T> {
}

public interface IDOUIElementsSliderItem<T> {
}
