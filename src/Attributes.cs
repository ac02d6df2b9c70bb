using System;

public class AutoLinkAttribute : Attribute {
}

public class CanBeZeroAttribute : Attribute {
}
