// Hero and equipment quality (Hero.Quality, Equip.Quality, piece-reward ids); compared and used as a controller page.
public enum Quality
{
    B = 1,
    A = 2,
    S = 3
}
