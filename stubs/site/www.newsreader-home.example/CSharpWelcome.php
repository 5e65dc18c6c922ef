<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8">
<title>Welcome to Wizz RSS</title>
<link rel="alternate" type="application/rss+xml" title="World News" href="http://news.example.org/world.rss">
<link rel="alternate" type="application/atom+xml" title="Tech Notes" href="http://tech.example.net/atom.xml">
</head>
<body>
<h1>Welcome to Wizz RSS</h1>
<p>Thank you for installing Wizz RSS. Subscribe to the feeds on this page to get started.</p>
</body>
</html>
