<cat>News
<nam>World News
http://news.example.org/world.rss
<nam>Sports
http://news.example.org/sports.rss
<cat>Technology
<nam>Tech Notes
http://tech.example.net/atom.xml
<nam>Gadgets &amp; Gear
http://tech.example.net/gadgets.rss
