public enum SoundName
{
    ButtonClick,
    Col,
    Warning,
    Laser,
    Bomb,
    Star1,
    Star2,
    Star3
}
