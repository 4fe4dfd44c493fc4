// Result > 0 when a goes after b, < 0 when a goes before b
public delegate int CompareCallback( List.Element a, List.Element b );
